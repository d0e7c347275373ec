using System.Collections.Generic;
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
        /// 绑定的邮箱数
        /// </summary>
        public string MailCount
        {
            get { return Mails.Count.ToString(); }
        }
    }
}
