namespace MailChatControl
{
    /// <summary>
    /// 登录账号的设置：域名、缓存与当前发送者
    /// </summary>
    public class MCSettingAccount
    {
        private static MCSettingAccount mInstance;
        private static object mInstanceLockObject = new object();

        public static MCSettingAccount GetInstance()
        {
            lock (mInstanceLockObject)
            {
                if (mInstance == null)
                {
                    mInstance = new MCSettingAccount();
                }
            }
            return mInstance;
        }

        private Database mDataBase = new Database();
        public Database DataBase
        {
            get { return mDataBase; }
        }

        /// <summary>
        /// 当前发送者：登录账号的邮箱
        /// </summary>
        public string CurrentSender
        {
            get { return MCAccount.GetDefaultAccountId(); }
        }

        /// <summary>
        /// 没有域名的用户名加上登录账号的域名
        /// </summary>
        public string AddDomain(string strName)
        {
            if (string.IsNullOrEmpty(strName) || strName.IndexOf('@') >= 0)
            {
                return strName;
            }
            return strName + "@" + MCLoginManager.Instance.GetLoginServerIp();
        }
    }
}
