using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MailChatControl
{
    /// <summary>
    /// 邮件联系人列表（MCMailContactManage 按 A–Z 分组的联系人）：第一次使用时从数据库读出，分组刷新后通知界面
    /// </summary>
    public class MailChatMessageManage : NotifyPropertyClass
    {
        private static MailChatMessageManage mInstance = null;
        private static object mInstanceLockObject = new object();

        public static MailChatMessageManage Instance
        {
            get
            {
                if (mInstance == null)
                {
                    lock (mInstanceLockObject)
                    {
                        if (mInstance == null)
                        {
                            mInstance = new MailChatMessageManage();
                        }
                    }
                }
                return mInstance;
            }
        }

        private MailChatMessageManage()
        {
            MCMailContactManage.Instance.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "Mails")
                {
                    MailContactLastChanged = DateTime.Now;
                    OnPropertyChanged(nameof(MailContactLastChanged));
                }
            };
            Task.Run(() => MCMailContactManage.Instance.RefreshMails());
        }

        public bool IsLoading
        {
            get { return MCMailContactManage.Instance.IsLoading; }
        }

        public DateTime MailContactLastChanged { get; private set; }

        public List<MCMailContact> MailContact
        {
            get { return MCMailContactManage.Instance.Groups == null ? new List<MCMailContact>() : MCMailContactManage.Instance.Groups.SelectMany(g => g.Mails).ToList(); }
        }

        /// <summary>
        /// 当前登录的邮箱的联系人项
        /// </summary>
        public MCMailContact CurrentUser
        {
            get { return MailContact.FirstOrDefault(c => c.Mail != null && c.Mail.Mail == ElectronicID.EID); }
        }
    }
}
