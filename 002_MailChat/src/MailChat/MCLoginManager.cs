using System.Collections.Generic;

namespace MailChatControl
{
    /// <summary>
    /// 登录的账号：邮箱的用户名与服务器（域名）
    /// </summary>
    public class MCLoginManager
    {
        private static MCLoginManager mInstance;
        private static object mInstanceLockObject = new object();
        public static MCLoginManager Instance
        {
            get
            {
                lock (mInstanceLockObject)
                {
                    if (mInstance == null)
                    {
                        mInstance = new MCLoginManager();
                    }
                }
                return mInstance;
            }
        }

        public string GetLoginUserName()
        {
            string strMail = MCAccount.GetDefaultAccountId() ?? "";
            return strMail.Split('@')[0];
        }

        public string GetLoginServerIp()
        {
            return MCInstanceHandle.GetStringFromDomain(MCAccount.GetDefaultAccountId()) ?? "";
        }

        /// <summary>
        /// 登录的账号中是群（id）成员的
        /// </summary>
        public List<MCAccount> FindMcAccounts(string strGroupId)
        {
            List<MCAccount> listAccounts = new List<MCAccount>();
            MCAccount mcaAccount = MCAccount.Default;
            if (mcaAccount.Id != null && mcaAccount.IsGroup(strGroupId))
            {
                listAccounts.Add(mcaAccount);
            }
            return listAccounts;
        }
    }
}
