namespace PelteRo
{
    /// <summary>
    /// 网页邮箱与邮箱设置的数据表
    /// </summary>
    public class ServerContent
    {
        private static ServerContent mInstance = null;
        private static object mInstanceLockObject = new object();

        public static ServerContent Instance
        {
            get
            {
                if (mInstance == null)
                {
                    lock (mInstanceLockObject)
                    {
                        if (mInstance == null)
                        {
                            mInstance = new ServerContent();
                        }
                    }
                }
                return mInstance;
            }
        }

        private ServerContent()
        {
            ServerHost = new DataLoader<SiteSetting>("SydaRix_ServerHost");
            EmailManage = ServerHost;
        }

        /// <summary>
        /// 服务器与网页邮箱地址（SydaRix_ServerHost）
        /// </summary>
        public DataLoader<SiteSetting> ServerHost { get; }

        /// <summary>
        /// 网页邮箱域名（与ServerHost同一张表）
        /// </summary>
        public DataLoader<SiteSetting> EmailManage { get; }

        public DataLoader<Nativeinfo> Nativeinfo { get; } = new DataLoader<Nativeinfo>("SydaRix_Nativeinfo");

        public DataLoader EmailSummary { get; } = new DataLoader("SydaRix_EmailSummary");

        public DataLoader EmailSetting { get; } = new DataLoader("SydaRix_UserInfo");
    }
}
