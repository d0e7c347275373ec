using System.Collections.Generic;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 选择联系人的控件：SelectedContact 为选中的联系人
    /// </summary>
    public class MContactSelect : UserControlMC
    {
        private ContactSelect mSelectedContact = new ContactSelect();

        /// <summary>
        /// 是否为提交（群消息）用的控件
        /// </summary>
        public bool IsCommitionControl { get; set; }

        public ContactSelect SelectedContact
        {
            get { return mSelectedContact; }
        }
    }

    /// <summary>
    /// 选中的联系人：勾选的邮箱地址
    /// </summary>
    public class ContactSelect
    {
        private List<MCMailAddress> mMailChecked = new List<MCMailAddress>();

        public List<MCMailAddress> MailChecked
        {
            get { return mMailChecked; }
        }
    }
}
