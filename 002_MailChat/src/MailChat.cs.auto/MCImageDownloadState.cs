namespace MailChatControl
{
    /// <summary>
    /// 图片下载状态（保存在图片表的 DOWNLOAD_STATE 列）
    /// </summary>
    public enum MCImageDownloadState
    {
        NULL,
        DOWNLOADING,
        SUCCESS,
        FAIL,
    }
}
