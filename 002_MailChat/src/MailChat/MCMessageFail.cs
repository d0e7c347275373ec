namespace MailChatControl
{
    /// <summary>
    /// 消息失败原因
    /// </summary>
    public enum MCMessageFail
    {
        NONE,
        NET_FAIL,
    }
}
