namespace MailChatControl
{
    /// <summary>
    /// 表情消息
    /// </summary>
    public class MCMessageEmoji : MCMessage
    {
        /// <summary>
        /// 表情的文本（如 [guzhang]）
        /// </summary>
        public string Emoji { get; set; }

        public MCMessageEmoji()
        {
            this.MessageType = MCMessageType.ChatEmoji;
        }
    }
}
