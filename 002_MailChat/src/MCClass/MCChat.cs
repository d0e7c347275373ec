namespace MailChatControl
{
    /// <summary>
    /// 会话：类型与对方（私聊为对方邮箱，群聊为群id）
    /// </summary>
    public class MCChat
    {
        private MCContactType mType;
        public MCContactType Type
        {
            get { return mType; }
            set { mType = value; }
        }

        private string mTo;
        public string to
        {
            get { return mTo; }
            set { mTo = value; }
        }
    }
}
