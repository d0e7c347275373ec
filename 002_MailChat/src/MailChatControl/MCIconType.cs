namespace MailChatControl
{
    /// <summary>
    /// 头像类型
    /// </summary>
    public enum MCIconType
    {
        Other,
        File,
        Company,
        Contact,
        Mail,
    }
}
