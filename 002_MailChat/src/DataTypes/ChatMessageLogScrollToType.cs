namespace MailChatControl
{
    /// <summary>
    /// 聊天记录滚动到的位置
    /// </summary>
    public enum ChatMessageLogScrollToType
    {
        None,
        Bottom,
        Up,
        Next,
    }
}
