/*
 * Puts several contact sources (organization tree conEIS, mail, groups, important contacts,
 * personal contacts and search results) behind one SelectedItem and one SelectedItemChanged event.
 * Each child's handler copies the child's item into mSelectedItem and raises the event. The public
 * setter does the same for assignments from outside, even when the value has not changed.
 * SelectedMail and SelectedEISContact show one of the four main panes and highlight the item
 * inside it. The checked-mail section passes on events from the shared MCMailChecked instance and
 * from the child panes as its own, subscribing in OnLoaded and unsubscribing in OnUnloaded.
 */
using System;
using System.Linq;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// ContactSelectControl.xaml 的交互逻辑
    /// </summary>
    public partial class ContactSelectControl : UserControlMC
    {
        object mSelectedItem;
        public object SelectedItem
        {
            get { return mSelectedItem; }
            // Raises SelectedItemChanged on every assignment, including the same value or null, so
            // listeners rerun each time.
            set
            {
                mSelectedItem = value;
                if (SelectedItemChanged != null)
                {
                    SelectedItemChanged(this, new EventArgs());
                }
            }
        }
        public event EventHandler SelectedItemChanged;

        public ContactSelectControl()
        {
            InitializeComponent();
        }

        private void conEIS_SelectedItemChanged(object sender, EventArgs e)
        {
            // Child handlers write the backing field directly instead of going through the setter,
            // then raise the event themselves, so each child selection gives exactly one
            // notification.
            mSelectedItem = conEIS.SelectedItem;
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, new EventArgs());
            }
        }
        private void conMail_SelectedItemChanged(object sender, EventArgs e)
        {
            mSelectedItem = conMail.SelectedItem;
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, new EventArgs());
            }
        }
        private void conGroup_SelectedItemChanged(object sender, EventArgs e)
        {
            mSelectedItem = conGroup.SelectedItem;
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, new EventArgs());
            }
        }
        private void conImportantComtact_SelectedItemChanged(object sender, EventArgs e)
        {
            mSelectedItem = conImportantComtact.SelectedItem;
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Shows the current item again in its pane without raising SelectedItemChanged. Nothing
        /// happens when nothing is selected or when the item is neither a mail nor an organization
        /// entry.
        /// </summary>
        public void RefreshSelectedItem()
        {
            if (mSelectedItem == null)
            {
                return;
            }
            MailChatControl.MCMail mcmMail = mSelectedItem as MailChatControl.MCMail;
            if (mcmMail != null)
            {
                SelectedMail(mcmMail);
            }
            else
            {
                MailChatControl.EISContactTreeViewItem eisItem = mSelectedItem as MailChatControl.EISContactTreeViewItem;
                if (eisItem != null)
                {
                    SelectedEISContact(eisItem);
                }
            }
        }

        public void SelectedMail(MailChatControl.MCMail mcmMail)
        {
            // Only the mail pane stays visible among the four main panes.
            conEIS.Visibility = System.Windows.Visibility.Hidden;
            conMail.Visibility = System.Windows.Visibility.Visible;
            conGroup.Visibility = System.Windows.Visibility.Hidden;
            conImportantComtact.Visibility = System.Windows.Visibility.Hidden;
            conMail.SelectedMail(mcmMail);
        }

        public void SelectedEISContact(MailChatControl.EISContactTreeViewItem eisItem)
        {
            // Only the organization pane stays visible among the four main panes.
            conEIS.Visibility = System.Windows.Visibility.Visible;
            conMail.Visibility = System.Windows.Visibility.Hidden;
            conGroup.Visibility = System.Windows.Visibility.Hidden;
            conImportantComtact.Visibility = System.Windows.Visibility.Hidden;
            conEIS.SelectedTreeViewItem(eisItem);
        }

        private void conContact_BackClick(object sender, EventArgs e)
        {
            // Going back makes all four panes visible again, which undoes SelectedMail and
            // SelectedEISContact.
            conEIS.Visibility = System.Windows.Visibility.Visible;
            conMail.Visibility = System.Windows.Visibility.Visible;
            conGroup.Visibility = System.Windows.Visibility.Visible;
            conImportantComtact.Visibility = System.Windows.Visibility.Visible;
        }

        private void conImportantComtact_ContactTreeViewItemSelected(object sender, ContactTreeViewItemSelectedEventArgs e)
        {
            // A tree item picked in the important contacts pane is reported in the same way as its
            // SelectedItemChanged.
            mSelectedItem = conImportantComtact.SelectedItem;
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, new EventArgs());
            }
        }

        private void conPersonal_SelectedItemChanged(object sender, EventArgs e)
        {
            mSelectedItem = conPersonal.SelectedItem;
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, new EventArgs());
            }
        }

        #region 选择联系人（开启聊天）

        /// <summary>
        /// 搜索结果
        /// </summary>
        public FilterContactControl FilterContactControl
        {
            get { return conFilter; }
        }

        private string mDepartment;

        /// <summary>
        /// 选中的部门（编号）：勾选其职员，并在组织架构中定位
        /// </summary>
        public string Department
        {
            get { return mDepartment; }
            set
            {
                mDepartment = value;
                MCDepartment mcdDepartment;
                // Only an id found in MCDepartment.AllDepartment has an effect: the department's
                // staff mail addresses are checked through MCMailChecked, and the department is
                // shown in the organization pane. A null or unknown id is only stored.
                if (value != null && MCDepartment.AllDepartment.TryGetValue(value, out mcdDepartment))
                {
                    MCMailChecked.Instance.CheckedMail(mcdDepartment.GetStaffMail());
                    SelectedEISContact(mcdDepartment);
                }
            }
        }

        public event EventHandler MailAdded;
        public event EventHandler MailRemove;
        public event EventHandler GroupChanged;
        public event EventHandler MailChanged;
        public event EventHandler IsCheckAllChanged;
        public event EventHandler CheckedMailToMax;
        public event EventHandler ListViewItemClick;

        /// <summary>
        /// Every subscription here is removed in OnUnloaded. MCMailChecked is a shared instance, so
        /// handlers left attached would keep this control alive and reacting after it leaves the
        /// tree.
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();
            MCMailChecked.Instance.AllCheckedMail.ListChanged += AllCheckedMail_ListChanged;
            MCMailChecked.Instance.CheckedMailToMax += MCMailChecked_CheckedMailToMax;
            MCMailChecked.Instance.PropertyChanged += MCMailChecked_PropertyChanged;
            conGroup.SelectedItemChanged += conGroup_SelectionChanged;
            conMail.SelectedItemChanged += conMail_MailChanged;
            conFilter.SelectedContactChanged += conFilter_SelectedContactChanged;
        }

        protected override void OnUnloaded()
        {
            base.OnUnloaded();
            MCMailChecked.Instance.AllCheckedMail.ListChanged -= AllCheckedMail_ListChanged;
            MCMailChecked.Instance.CheckedMailToMax -= MCMailChecked_CheckedMailToMax;
            MCMailChecked.Instance.PropertyChanged -= MCMailChecked_PropertyChanged;
            conGroup.SelectedItemChanged -= conGroup_SelectionChanged;
            conMail.SelectedItemChanged -= conMail_MailChanged;
            conFilter.SelectedContactChanged -= conFilter_SelectedContactChanged;
        }

        /// <summary>
        /// 勾选的邮箱改变：组织架构的勾选随之改变
        /// </summary>
        private void AllCheckedMail_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            // Every change of the checked list syncs the organization tree's check marks again
            // with the full list. Only ItemAdded raises MailAdded; any other change type, such as
            // delete, reset or item changed, raises MailRemove.
            MCCompany.Instance.SetDefaultChecked(MCMailChecked.Instance.AllCheckedMail.ToList());
            EventHandler ehMail = e.ListChangedType == System.ComponentModel.ListChangedType.ItemAdded ? MailAdded : MailRemove;
            if (ehMail != null)
            {
                ehMail(this, EventArgs.Empty);
            }
        }

        private void MCMailChecked_CheckedMailToMax(object sender, EventArgs e)
        {
            if (CheckedMailToMax != null)
            {
                CheckedMailToMax(this, EventArgs.Empty);
            }
        }

        private void MCMailChecked_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Of MCMailChecked's property changes, only IsChecked is passed on, as
            // IsCheckAllChanged.
            if (e.PropertyName == "IsChecked" && IsCheckAllChanged != null)
            {
                IsCheckAllChanged(this, EventArgs.Empty);
            }
        }

        private void conGroup_SelectionChanged(object sender, EventArgs e)
        {
            if (GroupChanged != null)
            {
                GroupChanged(this, EventArgs.Empty);
            }
        }

        private void conMail_MailChanged(object sender, EventArgs e)
        {
            if (MailChanged != null)
            {
                MailChanged(this, EventArgs.Empty);
            }
        }

        private void conFilter_SelectedContactChanged(object sender, EventArgs e)
        {
            if (ListViewItemClick != null)
            {
                ListViewItemClick(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
