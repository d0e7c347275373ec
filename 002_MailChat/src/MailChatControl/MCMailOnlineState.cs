namespace MailChatControl
{
    /// <summary>
    /// 邮箱在线状态
    /// </summary>
    public enum MCMailOnlineState
    {
        UnOnline,
        PCOnline,
        PhoneOnline,
    }
}
