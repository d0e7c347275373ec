namespace MailChatControl
{
    /// <summary>
    /// 命令消息
    /// </summary>
    public class MCMessageCommand : MCMessage
    {
        public string Text { get; set; }
        /// <summary>
        /// 是否为日志命令
        /// </summary>
        public bool IsLog { get; set; }
        /// <summary>
        /// 是否可以识别文字或图片
        /// </summary>
        public bool TextDiscernAndCameraDiscern { get; set; }

        public MCMessageCommand()
        {
            this.MessageType = MCMessageType.ChatCommand;
        }
    }
}
