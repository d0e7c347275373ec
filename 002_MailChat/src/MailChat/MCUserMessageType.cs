namespace MailChatControl
{
    /// <summary>
    /// 用户消息类型
    /// </summary>
    public enum MCUserMessageType
    {
        None,
        SystemNotice
    }
}
