namespace MailChatControl
{
    /// <summary>
    /// 讨论组消息类型
    /// </summary>
    public enum MCMessageGroupType
    {
        None,
    }
}
