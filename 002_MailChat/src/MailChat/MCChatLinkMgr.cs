namespace MailChatControl
{
    /// <summary>
    /// 会话的发布：提示类与普通消息，按地址找会话
    /// </summary>
    public class MCChatLinkMgr
    {
        private static MCChatLinkMgr mInstance;
        private static object mInstanceLockObject = new object();
        public static MCChatLinkMgr Instance
        {
            get
            {
                lock (mInstanceLockObject)
                {
                    if (mInstance == null)
                    {
                        mInstance = new MCChatLinkMgr();
                    }
                }
                return mInstance;
            }
        }

        /// <summary>
        /// 发布提示类消息（提示、抖动、链接、反馈）到消息所属的会话
        /// </summary>
        public void PublishHint(MCMessage mcmMessage)
        {
            PublishMessage(mcmMessage);
        }

        public void PublishMessage(MCMessage mcmMessage)
        {
            MCChat mccChat = mcmMessage.Chat ?? MCChatLocalMgr.Instance.SelectById(mcmMessage.ServerId);
            if (mccChat != null)
            {
                mccChat.PublishMessageAsync(mcmMessage);
            }
        }

        /// <summary>
        /// 地址（邮箱）的会话，会话列表中没有时新建
        /// </summary>
        public MCChat jitterCreateChat(string strAddress)
        {
            return string.IsNullOrEmpty(strAddress) ? null : MCChatsMgr.Instance.GetChat(strAddress);
        }
    }
}
