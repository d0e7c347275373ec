using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;


namespace MailChatControl
{
    public class MCMailContact : MailContactTreeViewItem, MCContactMailManage
    {
        public MCMail Mail
        {
            get { return this.mMail; }
            set { this.mMail = value;}
        }
        private MCMail mMail = null;

        /// <summary>
        /// 通讯录里的姓名、公司、部门、职位、电话、地址、排序
        /// </summary>
        public string Name { get; set; }
        public string Company { get; set; }
        public string Department { get; set; }
        public string Title { get; set; }
        public string Telephone { get; set; }
        public string Address { get; set; }
        public int SortId { get; set; }
        public int IsTop { get; set; }

        /// <summary>
        /// 勾选（同 IsChecked），勾选状态随邮箱
        /// </summary>
        public bool IsCheck
        {
            get { return this.IsChecked; }
            set { this.IsChecked = value; }
        }

        public new bool IsChecked
        {
            get { return base.IsChecked; }
            set
            {
                base.CheckedState = value ? MCCheckedState.Checked : MCCheckedState.UnChecked;
                if (this.mMail != null) this.mMail.IsCheck = value;
            }
        }

        public new void CheckedState(bool blnChecked)
        {
            this.IsChecked = blnChecked;
        }



        public MCMailContact()
        {

        }

        #region 搜索用的成员（MCContactMailManage）
        string MCContactMailManage.NickName { get { return this.Name ?? ""; } }
        string MCContactMailManage.HanZiName { get { return this.Name ?? ""; } }
        string MCContactMailManage.HanZiInitial { get { return MCMailPinyin.Initial(this.mMail); } }
        string MCContactMailManage.PingYin { get { return MCMailPinyin.Full(this.mMail); } }
        string MCContactMailManage.MailAddress { get { return this.mMail == null ? "" : this.mMail.Mail ?? ""; } }
        #endregion
    }
}
