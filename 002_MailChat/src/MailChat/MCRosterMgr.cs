namespace MailChatControl
{
    /// <summary>
    /// 联系人名册：已知的邮箱（MCMail）
    /// </summary>
    public class MCRosterMgr
    {
        private static MCRosterMgr mInstance;
        private static object mInstanceLockObject = new object();
        public static MCRosterMgr Instance
        {
            get
            {
                lock (mInstanceLockObject)
                {
                    if (mInstance == null)
                    {
                        mInstance = new MCRosterMgr();
                    }
                }
                return mInstance;
            }
        }

        public bool TryGetRosterByAddress(string strAddress, out MCRoster mcrRoster)
        {
            MCMail mcmMail = strAddress == null ? null : MCMail.AllMail.GetValueOrDefault(strAddress);
            mcrRoster = mcmMail == null ? null : new MCRoster { Address = strAddress, Nickname = mcmMail.Name };
            return mcrRoster != null;
        }

        /// <summary>
        /// 取得地址的名字与头像地址，并加入名册
        /// </summary>
        public void GetMD5ByAddress(string strAddress, out string strName, out string strUrlImg)
        {
            MCMail mcmMail = MCMail.CreatMCMail(strAddress);
            strName = mcmMail.Name;
            strUrlImg = null;
        }
    }
}
