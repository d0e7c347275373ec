using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MailChatControl;

namespace MailTalk.Login
{
    /// <summary>
    /// 登录的账号：用户名、uid 与绑定的邮箱
    /// </summary>
    public class Account
    {
        public string UserName { get; set; }
        public string Uid { get; set; }

        /// <summary>
        /// 用户 id（即 uid）
        /// </summary>
        public string UserId
        {
            get { return Uid; }
        }
        public List<MCMail> Mails { get; set; } = new List<MCMail>();

        /// <summary>
        /// 登录的邮箱地址
        /// </summary>
        public string Address
        {
            get { return MCAccount.GetDefaultAccountId(); }
        }

        /// <summary>
        /// 账号知道的所有邮箱（联系人与自己）
        /// </summary>
        public List<MCMail> ContactMails
        {
            get
            {
                lock (MCMail.AllMail.Lock)
                {
                    return MCMail.AllMail.Values.Where(m => m.Mail != null).ToList();
                }
            }
        }

        /// <summary>
        /// 与该地址的会话id
        /// </summary>
        public string GetInstantMessageId(MCMailAddress mcaTo)
        {
            return MCChatsMgr.Instance.GetChat(mcaTo.Address).Id;
        }

        /// <summary>
        /// 绑定的邮箱数
        /// </summary>
        public string MailCount
        {
            get { return Mails.Count.ToString(); }
        }

        /// <summary>
        /// 登录时的密码
        /// </summary>
        public string AppPassword { get; set; }

        /// <summary>
        /// 通讯录（EIS）编码：登录的用户名
        /// </summary>
        public string User_EISCode
        {
            get { return UserName; }
        }

        /// <summary>
        /// 本人的联系人项
        /// </summary>
        public MCMailContact ContactMail
        {
            get { return MailChatMessageManage.Instance.CurrentUser; }
        }

        /// <summary>
        /// 绑定的邮箱的联系人项
        /// </summary>
        public MCMailContact[] MyMails
        {
            get { return Mails.Select(m => MailChatMessageManage.Instance.MailContact.FirstOrDefault(c => c.Mail.Mail == m.Mail) ?? new MCMailContact { Mail = MCMail.CreatMCMail(m.Mail) }).ToArray(); }
        }

        /// <summary>
        /// 我的群
        /// </summary>
        public BindingList<MCGroup> MyGroups
        {
            get { return MCGroupManage.Instance.Groups; }
        }
    }
}
