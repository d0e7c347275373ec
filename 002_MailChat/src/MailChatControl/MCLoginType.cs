namespace MailChatControl
{
    /// <summary>
    /// 登录方式
    /// </summary>
    public enum MCLoginType
    {
        IMAP,
    }
}
