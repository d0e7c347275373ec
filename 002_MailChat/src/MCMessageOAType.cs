namespace MailChatControl
{
    /// <summary>
    /// OA消息类型
    /// </summary>
    public enum MCMessageOAType
    {
        None,
    }
}
