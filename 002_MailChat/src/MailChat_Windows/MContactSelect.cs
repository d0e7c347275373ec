using System.Collections.Generic;
using System.Linq;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 选择联系人的控件（ContactSelectControl）：SelectedContact 为勾选的联系人
    /// </summary>
    public class MContactSelect : UserControlMC
    {
        private ContactSelect mSelectedContact;

        public MContactSelect()
        {
            Content = new ContactSelectControl();
            MCMailChecked.Instance.StartChecked(new List<MCMail>());
        }

        /// <summary>
        /// 是否为提交（群消息）用的控件
        /// </summary>
        public bool IsCommitionControl { get; set; }

        /// <summary>
        /// 勾选的联系人（控件卸下后为卸下时勾选的）
        /// </summary>
        public ContactSelect SelectedContact
        {
            get { return mSelectedContact ?? new ContactSelect(MCMailChecked.Instance.AllCheckedMail); }
        }

        protected override void OnUnloaded()
        {
            mSelectedContact = new ContactSelect(MCMailChecked.Instance.AllCheckedMail);
            MCMailChecked.Instance.StopChecked();
        }
    }

    /// <summary>
    /// 选中的联系人：勾选的邮箱地址
    /// </summary>
    public class ContactSelect
    {
        private List<MCMailAddress> mMailChecked;

        public ContactSelect(IEnumerable<MCMail> listMails)
        {
            mMailChecked = listMails.Select(m => m.Address).ToList();
        }

        public List<MCMailAddress> MailChecked
        {
            get { return mMailChecked; }
        }
    }
}
