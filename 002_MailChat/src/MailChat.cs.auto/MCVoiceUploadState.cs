namespace MailChatControl
{
    /// <summary>
    /// 语音上传状态（录音转为消息中的数据）
    /// </summary>
    public enum MCVoiceUploadState
    {
        READY,
        SUCCESS,
        SUCCESS_TIMEOUT,
        FAIL,
    }
}
