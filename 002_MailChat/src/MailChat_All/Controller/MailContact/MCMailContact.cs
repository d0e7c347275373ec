/*
 * Represents one contact as a tree item that wraps an MCMail together with copied address book
 * fields, and keeps its check mark in step with the mail. A static instance, mDefault, also holds
 * the contact panel's state: the selected item, the tree view, two item collections and a
 * cancellation source for edits. The explicit interface members give search code the name, pinyin
 * and address.
 */
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using SydaRix;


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

        /// <summary>
        /// Hides rather than overrides the base property, so the mail is updated only when the
        /// object is used through this type. Through a MailContactTreeViewItem reference, the base
        /// IsChecked is reached instead. The setter writes the base CheckedState first and then the
        /// mail's IsCheck.
        /// </summary>
        public new bool IsChecked
        {
            get { return base.IsChecked; }
            set
            {
                base.CheckedState = value ? MCCheckedState.Checked : MCCheckedState.UnChecked;
                if (this.mMail != null) this.mMail.IsCheck = value;
            }
        }

        /// <summary>
        /// This method hides the base CheckedState member, which is why IsChecked has to write it
        /// as base.CheckedState.
        /// </summary>
        public new void CheckedState(bool blnChecked)
        {
            this.IsChecked = blnChecked;
        }



        public MCMailContact()
        {

        }

        #region 联系人面板（SydaRix 的联系人树）
        /// <summary>
        /// 联系人面板：顶层分组、选中的联系人、树控件
        /// </summary>
        public static readonly MCMailContact mDefault = new MCMailContact();

        // 树的成员存为 object：这个类不带界面类型的字段
        private object mConversations;
        public ObservableCollectionMC<MCContactItem> selConversations
        {
            // Created on first read and stored as object; later reads cast the stored value back.
            get { return (ObservableCollectionMC<MCContactItem>)(mConversations ?? (mConversations = new ObservableCollectionMC<MCContactItem>())); }
        }

        private object mIContacts;
        public ObservableCollectionMC<MCContactItem> cvIContacts
        {
            get { return (ObservableCollectionMC<MCContactItem>)(mIContacts ?? (mIContacts = new ObservableCollectionMC<MCContactItem>())); }
        }

        private object mTreeView;
        public System.Windows.Controls.TreeView tvContact
        {
            get { return (System.Windows.Controls.TreeView)mTreeView; }
            set { mTreeView = value; }
        }

        public bool IsRemarkChange { get; set; }

        private object mSelectedItem;
        public MCContactItem SelectedItem
        {
            get { return (MCContactItem)mSelectedItem; }
            // Raises SelectedItem and ShowName on every set, even when the same item is set again.
            set { mSelectedItem = value; OnSelectedItemChanged(); }
        }

        /// <summary>
        /// 选中联系人显示的名称（有备注时为备注）
        /// </summary>
        public string ShowName
        {
            // Gives the Remark when it is non-empty, otherwise DisplayName, and null when nothing
            // is selected.
            get { return SelectedItem == null ? null : string.IsNullOrEmpty(SelectedItem.Remark) ? SelectedItem.DisplayName : SelectedItem.Remark; }
        }

        public void OnSelectedItemChanged()
        {
            OnPropertyChanged("SelectedItem");
            OnPropertyChanged("ShowName");
        }

        private CancellationTokenSource mEditCancel;
        /// <summary>
        /// 新的编辑取消源：上一个编辑被取消
        /// </summary>
        public CancellationTokenSource GetNewEditMailContactPersonalCancellationTokenSource()
        {
            // Cancels the previous edit's token before replacing it, so only the latest edit runs
            // with an uncancelled token.
            if (mEditCancel != null) mEditCancel.Cancel();
            mEditCancel = new CancellationTokenSource();
            return mEditCancel;
        }
        #endregion

        #region 搜索用的成员（MCContactMailManage）
        string MCContactMailManage.NickName { get { return this.Name ?? ""; } }
        string MCContactMailManage.HanZiName { get { return this.Name ?? ""; } }
        string MCContactMailManage.HanZiInitial { get { return MCMailPinyin.Initial(this.mMail); } }
        string MCContactMailManage.PingYin { get { return MCMailPinyin.Full(this.mMail); } }
        /// <summary>
        /// Gives an empty string when there is no mail or it has no address, so search code gets no
        /// null here; NickName and HanZiName likewise fall back to an empty string.
        /// </summary>
        string MCContactMailManage.MailAddress { get { return this.mMail == null ? "" : this.mMail.Mail ?? ""; } }
        #endregion
    }
}
