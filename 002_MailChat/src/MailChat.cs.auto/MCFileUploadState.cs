namespace MailChatControl
{
    /// <summary>
    /// 文件上传状态
    /// </summary>
    public enum MCFileUploadState
    {
        READY,
        SUCCESS,
        SUCCESS_TIMEOUT,
        FAIL,
    }
}
