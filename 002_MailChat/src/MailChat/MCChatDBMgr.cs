namespace MailChatControl
{
    /// <summary>
    /// 会话在本地消息库中的记录
    /// </summary>
    public class MCChatDBMgr
    {
        private static MCChatDBMgr mInstance;
        private static object mInstanceLockObject = new object();
        public static MCChatDBMgr Instance
        {
            get
            {
                lock (mInstanceLockObject)
                {
                    if (mInstance == null)
                    {
                        mInstance = new MCChatDBMgr();
                    }
                }
                return mInstance;
            }
        }

        /// <summary>
        /// 会话的本地消息所在的最新的块
        /// </summary>
        public long GetChatLastServerBlockId(MCChat mccChat)
        {
            return mccChat.MCDatabase.GetLastServerBlockId();
        }
    }
}
