namespace MailChatControl
{
    /// <summary>
    /// 邮箱类型：用户、临时用户（搜索时输入的地址）
    /// </summary>
    public enum MailType
    {
        USER,
        TEMP_USER
    }
}
