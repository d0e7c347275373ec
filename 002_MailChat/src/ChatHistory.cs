namespace MailChatControl
{
    /// <summary>
    /// 分享的聊天记录所属的会话
    /// </summary>
    public class ChatHistory
    {
        public string ChatId { get; set; }
    }
}
