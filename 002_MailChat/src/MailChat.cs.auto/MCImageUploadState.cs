namespace MailChatControl
{
    /// <summary>
    /// 图片上传状态（保存在图片表的 UPLOAD_STATE 列）
    /// </summary>
    public enum MCImageUploadState
    {
        NULL,
        READY,
        SUCCESS,
        FAIL,
    }
}
