namespace MailChatControl
{
    /// <summary>
    /// 略缩图下载状态
    /// </summary>
    public enum MCImageBreviaryDownloadState
    {
        NULL,
        DOWNLOADING,
        SUCCESS,
    }
}
