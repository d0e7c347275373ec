/*
 * Modal dialog that gathers contacts into a shared checked-mail list and, on OK, either creates a
 * new chat or adds the picked people to an existing one. The static ShowAddChat methods build the
 * window, reset the MCMailChecked singleton to an empty list and show the window modally.
 * Window_Loaded then wires the contact selector's events and the shared list's ListChanged event,
 * so every change to the selection refreshes the count label. btnOk_Click checks the total against
 * EISConfig.ChatMailCount and passes the chat and list to UpdateChatMail. Window_Closed detaches
 * those handlers and calls StopChecked, which ends the checking session begun before the dialog
 * opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using System.ComponentModel;

using MailChatControl;
using MailChat.Properties;


namespace MailChat
{
    public partial class AddChatWindow : WindowMC
    {
        /// <summary>
        /// The chat being edited. It stays null until ShowAddChat sets it, and btnOk_Click creates
        /// a fresh MCChat if it is still null.
        /// </summary>
        private MCChat mChat;

        /// <summary>
        /// When true, Window_Loaded skips the first count refresh and btnOk_Click shows a created
        /// message after the window closes.
        /// </summary>
        private bool mIsFilter;

        /// <summary>
        /// Search-result control, taken from the contact selector in Window_Loaded. It is null
        /// until the window has loaded.
        /// </summary>
        private FilterContactControl mFilterChat;

        /// <summary>
        /// 建群或加人
        /// </summary>
        private ChatThreadSql mChatThreadSql = new ChatThreadSql();

        /// <summary>
        /// 选中的部门
        /// </summary>
        private string mDepartment;

        /// <summary>
        /// 勾选的联系人
        /// </summary>
        private BindingList<MCMail> mAllCheckedMailList
        {
            // Reads the list held by the MCMailChecked singleton, so every reader of that
            // singleton sees the same entries as this window.
            get { return MCMailChecked.Instance.AllCheckedMail; }
        }

        /// <summary>
        /// 勾选的联系人（同 mAllCheckedMailList）
        /// </summary>
        private BindingList<MCMail> mCheckedMailList
        {
            get { return MCMailChecked.Instance.AllCheckedMail; }
        }

        /// <summary>
        /// 搜索结果下拉框的位置与宽度（0 为默认）
        /// </summary>
        public double FilterX { get; set; }
        public double FilterY { get; set; }
        public double FilterWidth { get; set; }

        public MCChat Chat
        {
            get { return mChat; }

            set { mChat = value; }
        }

        /// <summary>
        /// Only the static ShowAddChat methods and subclasses construct the window.
        /// InitializeComponent builds the XAML tree, including conContactSelect, lblTitle and
        /// btnOk.
        /// </summary>
        private AddChatWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 子窗口（LaunchGroupChatWindow）：以这些邮箱开始勾选
        /// </summary>
        protected AddChatWindow(List<MCMail> listDefaultChecked)
            : this()
        {
            // Seeds the shared checked list before the window loads, so the list bound in
            // Window_Loaded already holds these default mails.
            MCMailChecked.Instance.StartChecked(listDefaultChecked);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Each selector event below ends in UpdateItemCount, except CheckedMailToMax, which
            // reports the limit instead.
            mFilterChat = conContactSelect.FilterContactControl;
            mFilterChat.SelectedContactChanged += new EventHandler(MFilterChat_SelectedContactChanged);
            conContactSelect.MailAdded += new EventHandler(ContactTreeviewItem_MailAdded);
            conContactSelect.MailRemove += new EventHandler(ContactTreeviewItem_MailRemove);
            conContactSelect.GroupChanged += new EventHandler(ContactTreeviewItem_GroupChanged);
            conContactSelect.MailChanged += new EventHandler(conContactSelect_MailChanged);
            conContactSelect.IsCheckAllChanged += new EventHandler(ContactTreeviewItem_IsCheckAllChanged);
            conContactSelect.CheckedMailToMax += new EventHandler(ContactTreeViewItem_CheckedMailToMax);
            conContactSelect.ListViewItemClick += conContactSelect_ListViewItemClick;
            // This handler must be detached in Window_Closed, because the list belongs to the
            // singleton and not to this window.
            mCheckedMailList.ListChanged += new ListChangedEventHandler(AllCheckedMail_ListChanged);
            lvMaill.ItemsSource = mCheckedMailList;
            if (mIsFilter == false)
                UpdateItemCount();
            MCDepartment mcdDepartment;
            // When the chat's ID is also a department ID, that department is preselected in the
            // contact selector. DepartmentInfoControl opens chats this way.
            if (mChat != null && MCDepartment.AllDepartment.TryGetValue(mChat.ID, out mcdDepartment))
                SelectedEISContact(mcdDepartment);
        }


        /// <summary>
        /// Opens the dialog for a given chat. A chat with a non-empty ID switches the title and OK
        /// button to the add-people texts; an empty ID keeps the texts set in XAML.
        /// </summary>
        public static void ShowAddChat(MCChat mccChat)
        {
            AddChatWindow wfwChat = new AddChatWindow();

            wfwChat.FilterX = 0;
            wfwChat.FilterY = 0;
            wfwChat.FilterWidth = 0;

            wfwChat.Chat = mccChat;

            if (wfwChat.mChat != null)
            {
                if (wfwChat.mChat.ID != "")
                {
                    wfwChat.lblTitle.Text = Properties.Resources.Add + Properties.Resources.lbl_User;
                    wfwChat.btnOk.Content = Properties.Resources.Add;
                }
            }
            

            // Resets the shared checked list to empty before showing. ShowDialog blocks until the
            // window closes, and Window_Closed then calls StopChecked.
            MCMailChecked.Instance.StartChecked(new List<MCMail>());
            wfwChat.ShowDialog();
        }

        /// <summary>
        /// Opens the dialog with no chat, so OK always creates a new chat with a fresh ID.
        /// </summary>
        public static void ShowAddChat()
        {
            AddChatWindow wfwChat = new AddChatWindow();
            MCMailChecked.Instance.StartChecked(new List<MCMail>());
            wfwChat.ShowDialog();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            conContactSelect.MailAdded -= new EventHandler(ContactTreeviewItem_MailAdded);
            conContactSelect.MailRemove -= new EventHandler(ContactTreeviewItem_MailRemove);
            conContactSelect.GroupChanged -= new EventHandler(ContactTreeviewItem_GroupChanged);
            conContactSelect.MailChanged -= new EventHandler(conContactSelect_MailChanged);
            conContactSelect.IsCheckAllChanged -= new EventHandler(ContactTreeviewItem_IsCheckAllChanged);
            conContactSelect.CheckedMailToMax -= new EventHandler(ContactTreeViewItem_CheckedMailToMax);
            conContactSelect.ListViewItemClick -= conContactSelect_ListViewItemClick;

            mCheckedMailList.ListChanged -= new ListChangedEventHandler(AllCheckedMail_ListChanged);
            // Ends the checking session begun by StartChecked in the constructor or in
            // ShowAddChat.
            MCMailChecked.Instance.StopChecked();
        }

        /// <summary>
        /// 显示已选人数与还可选的人数
        /// </summary>
        private void UpdateItemCount()
        {
            // The remaining slots are clamped at zero. With a capacity of 40 and 45 mails checked,
            // the label shows 45 selected and 0 remaining instead of -5.
            lblItemCount.Text = string.Format("已选{0}人，还可选{1}人", mAllCheckedMailList.Count, Math.Max(0, GetCanSelectedCount() - mAllCheckedMailList.Count));
        }

        private void ShowMessageBoxError(string strMessage)
        {
            MessageBoxMC.ShowMessage(strMessage, this);
        }

        private void ContactTreeviewItem_MailAdded(object sender, EventArgs e)
        {
            UpdateItemCount();
        }

        private void ContactTreeviewItem_MailRemove(object sender, EventArgs e)
        {
            UpdateItemCount();
        }

        private void ContactTreeviewItem_GroupChanged(object sender, EventArgs e)
        {
            UpdateItemCount();
        }

        private void ContactTreeviewItem_IsCheckAllChanged(object sender, EventArgs e)
        {
            UpdateItemCount();
        }

        private void conContactSelect_MailChanged(object sender, EventArgs e)
        {
            UpdateItemCount();
        }

        private void conContactSelect_ListViewItemClick(object sender, EventArgs e)
        {
            UpdateItemCount();
        }

        /// <summary>
        /// Works out capacity for new picks. When CanUpdateAdd is false, existing members use up
        /// slots, so a limit of 50 and a chat with 10 members gives 40. Otherwise, and when there
        /// is no chat, the full limit is returned.
        /// </summary>
        private int GetCanSelectedCount()
        {
            if (mChat != null)
            {
                if (mChat.CanUpdateAdd == false)
                {
                    return (EISConfig.ChatMailCount - mChat.MailList.Count);
                }

                return EISConfig.ChatMailCount;
            }

            return EISConfig.ChatMailCount;
        }

        private void AllCheckedMail_ListChanged(object sender, ListChangedEventArgs e)
        {
            // Re-binds lvMaill to the shared list and refreshes the count after every add, remove
            // or reset.
            lvMaill.ItemsSource = mCheckedMailList;
            UpdateItemCount();
        }

        private void ContactTreeViewItem_CheckedMailToMax(object sender, EventArgs e)
        {
            // The {0} placeholder in the resource message is replaced with the current capacity
            // from GetCanSelectedCount.
            ShowMessageBoxError(Properties.Resources.msg_error_max_chat_person.Replace("{0}", GetCanSelectedCount().ToString()));
        }

        private void RowDefinition_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void ToClose()
        {
            // These MCMail objects are shared through the singleton, so resetting their Tag here
            // is visible outside this window.
            foreach (MCMail lmaill in mAllCheckedMailList)
            {
                lmaill.Tag = "";
            }

            base.Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            ToClose();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // With an empty selection, OK does nothing and the dialog stays open.
            if (mAllCheckedMailList.Count == 0)
                return ;

            if (mChat == null)
                mChat = new MCChat();

            // A chat with an empty ID is treated as new and gets a fresh ID from EISConfig.NewGuid
            // before it is saved.
            if (mChat.ID == "")
                mChat.ID = EISConfig.NewGuid; 

            // The check counts existing members plus checked picks. With a limit of 50, 10 members
            // and 45 picks, the total is 55, which is over 50, so the error shows and nothing is
            // saved.
            if (mChat.MailList.Count + mAllCheckedMailList.Count > EISConfig.ChatMailCount)
            {
                ShowMessageBoxError(Properties.Resources.msg_error_max_chat_person.Replace("{0}", GetCanSelectedCount().ToString()));
                return ;
            }
            else
            {
                mChatThreadSql.UpdateChatMail(mChat, mAllCheckedMailList, true);
            }

            
            // Clearing the shared list raises ListChanged and leaves ToClose no tags to reset.
            // Setting DialogResult to true reports success to the ShowDialog call.
            mAllCheckedMailList.Clear();
            DialogResult = true;
            ToClose();

            // The created message appears only in filter mode, after the dialog has closed.
            if (mIsFilter == true)
                MessageBoxMC.ShowDialog(Properties.Resources.msg_created, WindowState);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            ToClose();
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            btnClose_Click(sender, e);
        }

        public bool IsFilter
        {
            get { return mIsFilter; }

            set { mIsFilter = value; }
        }

        private void txtFilter_Filter(object sender, FilterEventArgs e)
        {
            // Routes FilterTextBox events. Text filters the results, Up and Down move through the
            // result control, Enter is passed to that control, and Esc closes the dialog.
            if (e.Type == FilterEventType.Text)
            {
                FilterItem(e.FilterValue);
            }
            else if (e.Type == FilterEventType.Up)
            {
                if (conContactSelect != null)
                {
                    conContactSelect.FilterContactControl.LastIndex();
                }
            }
            else if (e.Type == FilterEventType.Down)
            {
                if (conContactSelect != null)
                {
                    conContactSelect.FilterContactControl.NextIndex();
                }

            }
            else if (e.Type == FilterEventType.Enter)
            {
                if (conContactSelect != null)
                {
                    conContactSelect.FilterContactControl.Enter();
                }

            }
            else if (e.Type == FilterEventType.Esc)
            {
                ToClose();
            }
        }

        private void FilterItem(string strFilter)
        {
            mFilterChat.Filter(strFilter);
        }

        private void MFilterChat_SelectedContactChanged(object sender, EventArgs e)
        {
            // Only department picks act here, by switching the selector to that department. Other
            // contact types are ignored by this handler.
            if (mFilterChat.SelectedContact is MCDepartment)
            {
                MCDepartment mcdDepartment = (MCDepartment)mFilterChat.SelectedContact;

                SelectedEISContact(mcdDepartment);
            }
        }

        public void SelectedEISContact(MCDepartment mcdDepartment)
        {
            mDepartment = mcdDepartment.ID;

            // Setting Department on the selector is what changes the shown department; mDepartment
            // only keeps the ID.
            conContactSelect.Department = mDepartment;
        }

        private void txtFilter_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Marking Escape as handled in the preview phase stops Window_KeyDown from also
                // calling ToClose. The text box's own Esc filter event already closes the window.
                e.Handled = true;
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                ToClose();
            }
        }

        private void txtFilter_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the box gives it keyboard focus, so typing goes straight to the filter.
            txtFilter.Focus();
        }
    }
}
