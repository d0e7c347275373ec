/*
 * Runs a three-step dialog for sending a system notice, switching steps by giving one grid column
 * a width and collapsing the rest. The receiver type in cbType decides where recipients come from:
 * index 1 uses the shared MCGlobal.SelectedUsers list, and any other index uses the mails checked
 * in the department tree conEIS. btnNext moves to step 3, where title and body are entered.
 * btnNext2 validates them, copies them into the preview fields and moves to step 2, which lists
 * recipients, and OK closes with true. SendNotice then calls Send, which reads the preview fields
 * and the current receiver source after the window has closed.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Security.Cryptography;
using System.Linq;
using MailChatControl;
using MailChat;

namespace SydaRix
{
    /// <summary>
    /// SendNoticeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SendNoticeWindow : WindowMC
    {
        private bool mIsFilter;
        /// <summary>
        /// Optional second contact source. When it is set, ContactTreeViewItem_CheckedMailToMax
        /// adds its checked mails to the count.
        /// </summary>
        private FilterContactControl mFilterChat;

        public SendNoticeWindow()
        {
            InitializeComponent();
            this.FlatWindowStyle = false;
            this.Width = MCLocal.SKINFRAME_WIDTH-160;
            this.Height = MCLocal.SKINFRAME_HEIGHT;

            grMain.RenderTransform = new ScaleTransform(MCLocal.SkinFrameScale, MCLocal.SkinFrameScale);

            // The department tree is bound to the main window's EIS window, starts with all
            // departments selected and has IsContainSelf set. Its checked-mail changes trigger the
            // recount handler.
            conEIS.EISWindow = MCGlobal.wMain.EISWindow;
            conEIS.SelectAllDepartment();
            conEIS.IsContainSelf = true;
            conEIS.MailCheckedChanged += ContactTreeViewItem_CheckedMailToMax;

            this.Closed += Window_Closed;
        }

        private void AllCheckedMail_ListChanged(object sender, ListChangedEventArgs e)
        {
            this.ContactTreeViewItem_CheckedMailToMax(sender, new EventArgs());
        }

        private void ContactTreeViewItem_CheckedMailToMax(object sender, EventArgs e)
        {
            int count;

            // Sums the checked mails of the department tree and, when present, of mFilterChat.
            count = conEIS.AllCheckedMail.Count;
            if (mFilterChat != null)
            {
                count = count + mFilterChat.AllCheckedMail.Count;
            }
        }
        /// <summary>
        /// 发群公告
        /// </summary>
        public static void SendNotice()
        {
            SendNoticeWindow noticeWindow;

            noticeWindow = new SendNoticeWindow();
            noticeWindow.Title = MCLocal.GetString(MCLocal.STR1642);
            noticeWindow.btnOk.Content = MCLocal.GetString(MCLocal.STR640);
            noticeWindow.Owner = MCGlobal.wMain;
            noticeWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Send runs only after OK. It reads controls of the closed window, whose values stay
            // in the object.
            if (noticeWindow.ShowDialog() == true)
            {
                noticeWindow.Send();
            }
        }

        /// <summary>
        /// 发送通知给选中的部门职员或用户
        /// </summary>
        private void Send()
        {
            // Emails are joined with commas, so three recipients give one string with two commas,
            // and an empty selection gives an empty string.
            string strReceiver = string.Join(",", cbType.SelectedIndex == 1 ? MCGlobal.SelectedUsers.Select(u => u.Email) : conEIS.AllCheckedMail.Select(m => m.Email));
            // Title and body come from the preview fields filled in btnNext2, not from the edit
            // boxes, so the trimmed text is what gets sent.
            MCServerResult mcsrResult = MCServer.Instance.SendSystemNotice(tbTitlePreview.Text, tbPreview.Text, strReceiver, false, false);
            if (!mcsrResult.isSucceed)
            {
                MCGlobal.ShowMessage(mcsrResult.msg);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            conEIS.AllCheckedMailChanged -= ContactTreeViewItem_CheckedMailToMax;
            this.ContactTreeViewItem_CheckedMailToMax(sender, new EventArgs());
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowsStyleManager.DisableWindowStyle(StyleColor.MenuMask, this);
        }

        private int GetCanSelectedCount()
        {
            return MCGlobal.InForwardSelectMode ? MCGlobal.MaximumForwardCount : MCGlobal.MaximumInviteCount;
        }

        private void ToClose()
        {
            this.DialogResult = false;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            ToClose();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            #region 返回
            try
            {
                // Setting DialogResult closes the dialog. It throws if the window was not opened
                // with ShowDialog, and that exception is logged here.
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                MCGlobal.LogError(ex);
                this.DialogResult = false;
            }
            #endregion
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            ToClose();
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            this.btnClose.Visibility = Visibility.Collapsed;
        }

        private void RowDefinition_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        public bool IsFilter
        {
            get { return mIsFilter; }
            set { mIsFilter = value; }
        }

        private void txtFilter_Filter(object sender, FilterEventArgs e)
        {
            string strFilter = this.txtFilter.Text;
            this.FilterItem(strFilter);
        }

        private void FilterItem(string strFilter)
        {
            this.IsFilter = false;
            // The tree filters its own items and returns a Visibility, which is applied to the
            // filter box.
            this.txtFilter.Visibility = conEIS.FilterItem(strFilter);
            this.IsFilter = true;
        }

        private void MFilterChat_SelectedContactChanged(object sender, EventArgs e)
        {
            this.ContactTreeViewItem_CheckedMailToMax(sender, new EventArgs());
        }

        public void SelectedEISContact(MCDepartment mcdDepartment)
        {
            conEIS.SelectedItemByTag(mcdDepartment);
            conEIS.LocationItemByTag(mcdDepartment);
        }

        
        private void txtFilter_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter runs the filter. Key.Enter and Key.Return share one value, whose name is
            // "Return".
            if (e.Key.ToString() != "Return"){}
            else
            {
                string strFilter = this.txtFilter.Text;
                this.FilterItem(strFilter);

            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    ToClose();
                    break;
                default:
                    break;
            }
        }

        private void txtFilter_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.txtFilter.FialterText = "";
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            GoStep(3);
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            GoStep(1);
        }

        /// <summary>
        /// Each step gives one column its width and zeroes the others. The window width is that
        /// column width times the skin scale, so 513 at scale 1.5 gives 769.5.
        /// </summary>
        private void GoStep(int step)
        {
            if (step == 1)
            {
                grCol0.Width = new GridLength(513);
                grCol1.Width = new GridLength(0);
                grCol2.Width = new GridLength(0);
                grCol3.Width = new GridLength(0);
                grCol4.Width = new GridLength(0);
                grCol5.Width = new GridLength(0);
                this.Width = 513 * MCLocal.SkinFrameScale;//原始大小
                
            }
            // Entering step 2 rebinds the recipient list to the active source and enables OK only
            // when that source has at least one entry.
            if (step == 2)
            {
                if (cbType.SelectedIndex == 0)
                {
                    lvMaill.ItemsSource = conEIS.AllCheckedMail;
                    if (conEIS.AllCheckedMail.Count == 0)
                    {
                        btnOk.IsEnabled = false;
                    }
                    else
                    {
                        btnOk.IsEnabled = true;
                    }
                }
                else
                {
                    lvMaill.ItemsSource = MCGlobal.SelectedUsers;
                    if (MCGlobal.SelectedUsers.Count == 0)
                    {
                        btnOk.IsEnabled = false;
                    }
                    else
                    {
                        btnOk.IsEnabled = true;
                    }
                }
                grCol0.Width = new GridLength(0);
                grCol1.Width = new GridLength(520);
                grCol2.Width = new GridLength(0);
                grCol3.Width = new GridLength(0);
                grCol4.Width = new GridLength(0);
                grCol5.Width = new GridLength(0);
                this.Width = 520 * MCLocal.SkinFrameScale;
            }
            if (step == 3)
            {
                grCol0.Width = new GridLength(0);
                grCol1.Width = new GridLength(0);
                grCol2.Width = new GridLength(0);
                grCol3.Width = new GridLength(513);
                grCol4.Width = new GridLength(0);
                grCol5.Width = new GridLength(0);
                this.Width = 513 * MCLocal.SkinFrameScale;
            }
        }

        private void btnNext2_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in order and stop at the first failure: empty title, empty body,
            // title over 22 characters, body over 1100 characters, all measured after trimming. A
            // 23-character title is rejected even when the body is valid.
            if (tbxTitle.Text.Trim() == "")
            {
                MCGlobal.ShowMessage(MCLocal.GetString(MCLocal.STR1643));
                return;
            }
            if (tbxNotice.Text.Trim() == "")
            {
                MCGlobal.ShowMessage(MCLocal.GetString(MCLocal.STR1644));
                return;
            }
            if (tbxTitle.Text.Trim().Length>22)
            {
                MCGlobal.ShowMessage(MCLocal.GetString(MCLocal.STR1649));
                return;
            }
            if (tbxNotice.Text.Trim().Length > 1100) {
                MCGlobal.ShowMessage(MCLocal.GetString(MCLocal.STR1650));
                return;
            }
            // This binds the tree's mails even when cbType selects users. GoStep(2) then rebinds
            // the list to the correct source.
            lvMaill.ItemsSource = conEIS.AllCheckedMail;
            tbTitlePreview.Text = tbxTitle.Text.Trim();
            tbPreview.Text = tbxNotice.Text.Trim();
            // Send statistics start here, with the group-notice event and the current user's
            // email, before the user confirms on step 2.
            LoginStatisManager.StartSendMailStatis(SmsEventMC.GROUP_NOTICE, MCGlobal.CurrentMail.Email);

            GoStep(2);
        }

        private void btnBack3_Click(object sender, RoutedEventArgs e)
        {
            if (cbType.SelectedIndex == 0)
            {
                lvMaill.ItemsSource = conEIS.AllCheckedMail;
            }
            else
            {
                lvMaill.ItemsSource = MCGlobal.SelectedUsers;
            }
            GoStep(2);
        }

        private void usersAll_Click(object sender, RoutedEventArgs e)
        {
            // Adds every listed user not yet selected, up to 100. With 98 already selected and
            // five new users, two are added, and the third shows the limit message and stops the
            // loop.
            foreach (User user in FrmWork.Users)
            {

                if (MCGlobal.SelectedUsers.IndexOf(user)==-1)
                {
                    user.SelectMode = UserSelectMode.NoCheck;
                    if (MCGlobal.SelectedUsers.Count >= 100)
                    {
                        MCGlobal.ShowMessage(MCLocal.GetString(MCLocal.STR427), MessageBoxOwner.EPWindow);

                        // When the limit is reached, the contact window's select mode is reset to
                        // Standard.
                        MCGlobal.EPWindow.ToSelectMode(MailCheckListViewItemSelectMode.Standard);
                        break;
                    }
                    MCGlobal.SelectedUsers.Add(user);
                }
            }
            lvMaill.ItemsSource = MCGlobal.SelectedUsers;
            ContactTreeViewItem_CheckedMailToMax(sender,e);
        }

        private void usersClear_Click(object sender, RoutedEventArgs e)
        {
            // SelectedUsers is reached through MCGlobal, so clearing it empties the selection
            // wherever that list is read.
            MCGlobal.SelectedUsers.Clear();
            lvMaill.ItemsSource = MCGlobal.SelectedUsers;
            ContactTreeViewItem_CheckedMailToMax(sender, e);
        }

        private void cbType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // OK is enabled first, then disabled when the newly chosen source is empty.
            btnOk.IsEnabled = true;
            if (cbType.SelectedIndex == 1)
            {
                // Index 1 hides the department tree and its options and shows the user-list
                // options instead.
                conEIS.Visibility = Visibility.Collapsed;
                spReceiverOpt.Visibility = Visibility.Collapsed;
                spReceiverOpt_Users.Visibility = Visibility.Visible;
                lvMaill.ItemsSource = MCGlobal.SelectedUsers;
                if (MCGlobal.SelectedUsers.Count == 0)
                {
                    btnOk.IsEnabled = false;
                }
                else
                {
                    btnOk.IsEnabled = true;
                }
            }
            else
            {
                conEIS.Visibility = Visibility.Visible;
                spReceiverOpt.Visibility = Visibility.Visible;
                spReceiverOpt_Users.Visibility = Visibility.Collapsed;
                lvMaill.ItemsSource = conEIS.AllCheckedMail;
                if (conEIS.AllCheckedMail.Count == 0)
                {
                    btnOk.IsEnabled = false;
                }
                else
                {
                    btnOk.IsEnabled = true;
                }
            }
        }
    }
}
