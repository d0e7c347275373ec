namespace MailChatControl
{
    /// <summary>
    /// 消息是否已释放（MCMessage.FreeState）
    /// </summary>
    public enum MCFreeState
    {
        NotFree,
        Free,
    }
}
