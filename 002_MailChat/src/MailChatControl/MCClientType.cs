namespace MailChatControl
{
    /// <summary>
    /// 客户端类型
    /// </summary>
    public enum MCClientType
    {
        None,
        PC,
        Phone,
    }
}
