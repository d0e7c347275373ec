namespace MailChatControl
{
    /// <summary>
    /// 登录用户的数据
    /// </summary>
    public class DataManager
    {
        private static DataManager mInstance;
        private static object mInstanceLockObject = new object();
        public static DataManager Instance
        {
            get
            {
                lock (mInstanceLockObject)
                {
                    if (mInstance == null)
                    {
                        mInstance = new DataManager();
                    }
                }
                return mInstance;
            }
        }

        private MCMail mMMail;
        /// <summary>
        /// 登录用户的邮箱
        /// </summary>
        public MCMail MMail
        {
            get { return mMMail; }
            set { mMMail = value; }
        }
    }
}
