namespace MailChatControl
{
    /// <summary>
    /// 本机账号的状态
    /// </summary>
    public class MCLocalAccountManager
    {
        private static MCLocalAccountManager mInstance;
        private static object mInstanceLockObject = new object();
        public static MCLocalAccountManager Instance
        {
            get
            {
                lock (mInstanceLockObject)
                {
                    if (mInstance == null)
                    {
                        mInstance = new MCLocalAccountManager();
                    }
                }
                return mInstance;
            }
        }

        private long mLatestMonitorDate;
        /// <summary>
        /// 最近一次向服务器报告登录情况的时间（秒）
        /// </summary>
        public long LatestMonitorDate
        {
            get { return mLatestMonitorDate; }
            set { mLatestMonitorDate = value; }
        }
    }
}
