namespace MailChatControl
{
    /// <summary>
    /// 服务器错误类型
    /// </summary>
    public enum MCServerErrorType
    {
        None,
    }
}
