namespace MailChatControl
{
    /// <summary>
    /// 文件下载状态
    /// </summary>
    public enum MCFileDownloadState
    {
        NULL,
        SUCCESS,
        FAIL,
    }
}
