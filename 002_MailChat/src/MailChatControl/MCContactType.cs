namespace MailChatControl
{
    /// <summary>
    /// 联系人类型
    /// </summary>
    public enum MCContactType
    {
        None,
        Personal,
    }
}
