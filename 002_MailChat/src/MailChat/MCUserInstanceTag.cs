namespace MailChatControl
{
    /// <summary>
    /// 登录用户的数据项
    /// </summary>
    public enum MCUserInstanceTag
    {
        USER_ID,
        USER_NAME,
    }
}
