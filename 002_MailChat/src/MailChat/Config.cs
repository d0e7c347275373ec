using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 登录用户的公司信息
    /// </summary>
    public class Config
    {
        private static Config mInstance = new Config();

        public static Config Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// 登录用户的邮箱域名
        /// </summary>
        public string DomainName
        {
            get { return DataManager.Instance.MMail == null ? "" : DataManager.Instance.MMail.Domain ?? ""; }
        }

        /// <summary>
        /// 公司负责人的邮箱（通讯录中没有时为空）
        /// </summary>
        public string Leader
        {
            get { return ""; }
        }

        /// <summary>
        /// 成员在联系人中的邮箱
        /// </summary>
        public MCMail GetContactMail(MCMail mcmMail)
        {
            return MCMail.CreatMCMail(mcmMail.Mail);
        }
    }
}
