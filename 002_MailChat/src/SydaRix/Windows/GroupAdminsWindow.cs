/*
 * Lets the user choose which members of a chat group are managers, then sends only the changes to
 * the server. ShowManage builds the dialog and sets Chat before SetMails, because each member row
 * is pre-checked from that member's current right. Clicking a row, pressing Space on it or
 * dragging over it with the left button held changes the row item's IsChecked flag, and every
 * change recounts the checked rows into the count label. The text filter swaps the list's items
 * source for a matching subset while mItems keeps every row, so checked states survive filtering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Security.Cryptography;
using MailChatControl;
using MailChat;

namespace SydaRix
{
    /// <summary>
    /// GroupAdminsWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GroupAdminsWindow : WindowMC
    {
        private MCChatGroup mChat;
        private List<MCMail> mMails;
        private List<MailCheckedListViewItem> mItems;
        /// <summary>
        /// Rows already set by a drag. tvi_MouseEnter skips any row in this list, so passing over
        /// it again does not change it.
        /// </summary>
        private List<MailCheckedListViewItem> mPassListViewItem; //已经遍历过的对象
        /// <summary>
        /// The state a drag writes into rows. The constructor sets it to true, so dragging checks
        /// rows.
        /// </summary>
        private bool mToCheckedState;
        private bool mIsFilter;
        private string mFilterValue;

        public MCChatGroup Chat
        {
            get { return mChat; }
            set { mChat = value; }
        }
        public List<MCMail> Mails
        {
            get
            {
                return this.mMails;
            }
            set
            {
                this.mMails = value;
            }
        }
        public List<MailCheckedListViewItem> Items
        {
            get
            {
                return this.mItems;
            }
            set
            {
                this.mItems = value;
            }
        }
        /// <summary>
        /// Returns null only before SetMails has run. Otherwise Where and ToList always give a
        /// list, possibly empty, so listMail is assigned.
        /// </summary>
        public List<MCMail> CheckedMails
        {
            get
            {
                List<MCMail> listMail = null;
                List<MailCheckedListViewItem> listItem;

                if (mItems == null)
                {
                    return null;
                }
                listItem = mItems.Where(d => d.IsChecked == true).ToList();
                if (listItem != null)
                {
                    listMail = listItem.ConvertAll(new Converter<MailCheckedListViewItem, MCMail>(c => c.User as MCMail));
                }

                return listMail;
            }
        }

        public GroupAdminsWindow()
        {
            mToCheckedState = true;
            mPassListViewItem = new List<MailCheckedListViewItem>();

            InitializeComponent();
            this.FlatWindowStyle = false;
            this.Width = MCLocal.SKINFRAME_WIDTH;
            this.Height = 547+30;

            grid_main.RenderTransform = new ScaleTransform(MCLocal.SkinFrameScale, MCLocal.SkinFrameScale);
            this.btnOK.Content = MCLocal.GetString(MCLocal.STR42);
            this.btnCancel.Content = MCLocal.GetString(MCLocal.STR43);
        }

        public static void ShowManage(MCChatGroup mccgGroup)
        {
            GroupAdminsWindow window = new GroupAdminsWindow();

            window.Owner = MCGlobal.wMain;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            window.Chat = mccgGroup;
            window.SetMails(mccgGroup.Members);
            // Nothing is sent unless OK set DialogResult to true. Cancel, the close button and
            // Escape all set it to false.
            if (window.ShowDialog() != true)
            {
                return;
            }
            List<string> listAdmins = window.CheckedMails.Select(m => m.Email).ToList();
            List<string> listOldAdmins = mccgGroup.Group.GroupAdmins.Select(m => m.Email).ToList();
            // Only the differences go to the server. Example: old admins {A, B, creator} and
            // checked {A, C} give added {C} and removed {B}. The creator is filtered out of the
            // removals, so unchecking the creator never requests that removal.
            MCServerResult mcsrResult = MCGroupManage.Instance.UpdateGroupAdmin(mccgGroup.Group, listAdmins.Except(listOldAdmins).ToList(), listOldAdmins.Except(listAdmins).Where(m => m != mccgGroup.Group.Creator).ToList());
            if (!mcsrResult.isSucceed)
            {
                MCGlobal.ShowMessage(mcsrResult.msg);
            }
        }

        public void SetMails(List<MCMail> listMail)
        {
            this.mMails = listMail;
            this.mIsFilter = false;
            // mChat must already be set, because each row's content and initial checked state come
            // from it. A member whose right is Manager starts checked.
            this.mItems = listMail.Select(m => new MailCheckedListViewItem(MCChatManage.GetChatListViewItemContent(mChat.FromMail, m)) { User = m, IsChecked = mChat.GetChatMemberRight(m) == MCChatMemberRight.Manager }).ToList();
            // mIsFilter is held false while the items source is replaced and set back to true
            // afterwards; the filter handler does the same.
            this.lvMail.ItemsSource = mItems;
            this.RefreshCheckedCount();
            this.mIsFilter = true;
        }

        private void RefreshCheckedCount()
        {
            List<MCMail> mails;
            int iCount;

            mails = this.CheckedMails;

            if (mails != null)
            {
                iCount = mails.Count;
            }
            else
            {
                iCount = 0;
            }

            // The count covers every checked row in mItems, including rows hidden by the current
            // filter.
            lblItemCount.Text = string.Format(MCLocal.GetString(MCLocal.STR420), iCount);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void RowDefinition_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void tvi_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var d = (sender as ListViewItem).DataContext;
            var dos = d as MailCheckedListViewItem;
            // The flag is flipped directly on the bound item, then the label is recounted.
            dos.IsChecked = !dos.IsChecked;
            this.RefreshCheckedCount();
        }

        private void tvi_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                if (sender is ListViewItem tvi)
                {
                    MailCheckedListViewItem d = tvi.DataContext as MailCheckedListViewItem;
                    d.IsChecked = !d.IsChecked;
                    this.RefreshCheckedCount();
                }
            }
        }

        private void tvi_MouseEnter(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                ListViewItem tvi = sender as ListViewItem;
                var d = tvi.DataContext;
                var dos = d as MailCheckedListViewItem;

                // A row changes only if no drag has changed it yet and its state differs from the
                // target. Rows that already match are not added to the list, so a later pass can
                // still reach them.
                if (mPassListViewItem.IndexOf(dos) == -1)
                {
                    if (this.mToCheckedState != dos.IsChecked)
                    {
                        dos.IsChecked = this.mToCheckedState; //状态更新
                        this.RefreshCheckedCount();
                        mPassListViewItem.Add(dos);//列入已遍历列表
                    }
                }
            }
        }

        public bool IsFilter
        {
            get { return mIsFilter; }
            set { mIsFilter = value; }
        }

        private void txtFilter_Filter(object sender, FilterEventArgs e)
        {
            string strFilter = this.txtFilter.Text;
            this.mFilterValue = strFilter;

            if (mMails == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(strFilter))
            {
                this.mIsFilter = false;
                this.lvMail.ItemsSource = mItems;
                this.mIsFilter = true;
            }
            else
            {
                this.mIsFilter = false;
                // The match is a case-sensitive substring test on display name or email, and the
                // list view evaluates it lazily. With filter "an", a row named "Dana" matches, but
                // "DANA" does not unless its email contains "an".
                this.lvMail.ItemsSource = mItems.Where(m => m.User.DisplayName.Contains(mFilterValue) || m.User.Email.Contains(mFilterValue));
                this.mIsFilter = true;
            }
            this.RefreshCheckedCount();
        }

        private bool Filter(object objItem)
        {
            return IsFilter && ((MCMail)objItem).DisplayName.Contains(mFilterValue);
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.DialogResult = false;
            }
        }

        private void txtFilter_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.txtFilter.FialterText = "";
        }
    }
}
