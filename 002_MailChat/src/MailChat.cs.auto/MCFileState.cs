namespace MailChatControl
{
    /// <summary>
    /// 文件的传输状态（MCFile.State）
    /// </summary>
    public enum MCFileState
    {
        Prepare,
        Success,
        Failure,
    }
}
