namespace MailChatControl
{
    /// <summary>
    /// 文字的消息内容
    /// </summary>
    public class MCMessageContentText : MCMessageContent
    {
        public string Text { get; set; }
    }
}
