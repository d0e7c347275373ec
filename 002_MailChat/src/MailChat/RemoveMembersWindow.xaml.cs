/*
 * Shows a modal checklist of a group chat's members, limited to those found in the user's
 * contacts, and removes the checked ones from the group when the user confirms. ShowRemove creates
 * the window and fills it through SetMails, which builds one linked row per contact and stores it
 * in mPassListViewItem. That list is read by CheckedMails, the count label and the text filter,
 * while lvMail shows either every row or the filtered subset. After ShowDialog returns, the
 * checked members are passed to MCChatManage.RemoveMailFromGroup only when the remove button
 * closed the window and at least one row is checked.
 */
using MailChatControl;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace MailChat
{
    /// <summary>
    /// 移除成员窗体
    /// </summary>
    public partial class RemoveMembersWindow : WindowMC
    {

        #region 字段、属性

        /// <summary>
        /// 群聊
        /// </summary>
        private MCChatGroup mChat = null;

        /// <summary>
        /// 群聊
        /// </summary>
        public MCChatGroup Chat
        {
            get { return mChat; }
            set { mChat = value; }
        }


        /// <summary>
        /// 成员表
        /// </summary>
        private List<MCMail> mMails = null;

        /// <summary>
        /// 成员表
        /// </summary>
        public List<MCMail> Mails
        {
            get { return mMails; }
            set { mMails = value; }
        }

        /// <summary>
        /// 列表项
        /// </summary>
        private List<MailCheckedListViewItem> mItems = null;

        /// <summary>
        /// 列表项
        /// </summary>
        public List<MailCheckedListViewItem> Items
        {
            get { return mItems; }
            set { mItems = value; }
        }

        /// <summary>
        /// Every row SetMails built, in member order; checks are read from here even for rows the
        /// filter hides.
        /// </summary>
        private List<MailCheckedListViewItem> mPassListViewItem = new List<MailCheckedListViewItem>();

        /// <summary>
        /// 转向状态
        /// </summary>
        private bool mToCheckedState = false;

        /// <summary>
        /// 是否过滤
        /// </summary>
        private bool mIsFilter = false;

        /// <summary>
        /// 过滤值
        /// </summary>
        private string mFilterValue;

        /// <summary>
        /// 被选中的列表
        /// </summary>
        public List<MCMail> CheckedMails
        {
            // Rebuilt on every access; each Tag holds the member object taken from the group's
            // member list.
            get
            {
                List<MCMail> listMail = new List<MCMail>();
                for (int i = 0; i < this.mPassListViewItem.Count; i++)
                {
                    MailCheckedListViewItem mclviItem = this.mPassListViewItem[i];
                    if (mclviItem.IsChecked)
                    {
                        listMail.Add((MCMail)mclviItem.Tag);
                    }
                }
                return listMail;
            }
        }
        #endregion

        #region 构造

        public RemoveMembersWindow()
        {
            InitializeComponent();
        }
        #endregion

        #region 方法
        #region 外部调用方法

        /// <summary>
        /// 显示删除窗体
        /// </summary>
        /// <param name="mccgGroup"></param>
        public static void ShowRemove(MCChatGroup mccgGroup)
        {
            RemoveMembersWindow rmwWindow = new RemoveMembersWindow();
            rmwWindow.Chat = mccgGroup;
            // Chat must be set before SetMails, which reads Chat.FromMail to build each row's
            // text.
            rmwWindow.SetMails(mccgGroup.Members);
            rmwWindow.ShowDialog();
            // mToCheckedState is true only when the remove button closed the window; any other
            // close returns here.
            if (!rmwWindow.mToCheckedState)
            {
                return;
            }
            // Confirming with nothing checked does nothing.
            if (rmwWindow.CheckedMails.Count <= 0)
            {
                return;
            }
            List<MCMail> listRemoveMail = rmwWindow.CheckedMails;
            MCChatManage.RemoveMailFromGroup(mccgGroup.Id, listRemoveMail);
        }
        #endregion

        /// <summary>
        /// 设置成员列表
        /// </summary>
        /// <param name="listMail"></param>
        public void SetMails(List<MCMail> listMail)
        {
            this.Mails = listMail;
            lvMail.Items.Clear();
            MailCheckedListViewItem mclviLast = null;
            for (int i = 0; i < this.Mails.Count; i++)
            {
                //只能移除联系人
                MCMail mcmTemp = Config.Instance.GetContactMail(this.Mails[i]);
                // Members that Config.Instance.GetContactMail does not return are left out, so
                // they cannot be picked; the row's Tag is still the group member, not the contact
                // returned.
                if (mcmTemp == null)
                {
                    continue;
                }
                string strText = MCChatManage.GetChatListViewItemContent(this.mChat.FromMail, this.Mails[i]);
                MailCheckedListViewItem mclvi;

                mclvi = new MailCheckedListViewItem();
                // Links each row to the last one added; the first row gets no previous row.
                if (mclviLast != null)
                {
                    mclvi.Tag = this.Mails[i];
                    mclviLast.NextItem = mclvi;
                    mclvi.PreviousItem = mclviLast;
                }
                else
                {
                    mclvi.Tag = this.Mails[i];
                }
                mclvi.ListItemContent = strText;
                mclvi.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(tvi_PreviewMouseLeftButtonDown);
                mclvi.KeyDown += new KeyEventHandler(tvi_KeyDown);
                mclvi.MouseEnter += new MouseEventHandler(tvi_MouseEnter);
                this.lvMail.Items.Add(mclvi);
                mclviLast = mclvi;

                // Rows are appended to mPassListViewItem, which is not cleared here.
                this.mPassListViewItem.Add(mclvi);
            }
            // Turning the filter off fills lvMail from mPassListViewItem, and the count then
            // starts at zero checked rows.
            IsFilter = false;
            RefreshCheckedCount();
        }

        /// <summary>
        /// 刷新选中数
        /// </summary>
        private void RefreshCheckedCount()
        {
            // Counts checked rows across mPassListViewItem, including rows hidden by the filter.
            lblItemCount.Text = "选中" + CheckedMails.Count + "项";
        }
        #endregion

        #region 事件

        /// <summary>
        /// 关闭按钮单击时窗体关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        /// <summary>
        /// 鼠标左键单击时拖动窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RowDefinition_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Passes the press on to the base window's left-button handling.
            base.OnMouseLeftButtonDown(e);
        }


        /// <summary>
        /// 单击移除按钮移除列表中选中项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            // Marks the close as a confirmation, which ShowRemove reads once ShowDialog returns.
            mToCheckedState = true;
            this.Close();
        }


        /// <summary>
        /// 单击取消按钮 回到上一状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        /// <summary>
        /// 单击时改变状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvi_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Toggles the clicked row's check mark and refreshes the count.
            MailCheckedListViewItem item = (MailCheckedListViewItem)sender;
            if (item.IsChecked == false)
            {
                item.IsChecked = true;
            }
            else
            {
                item.IsChecked = false;
            }
            RefreshCheckedCount();
        }


        /// <summary>
        /// 空格按下时改变状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvi_KeyDown(object sender, KeyEventArgs e)
        {
            MailCheckedListViewItem item = (MailCheckedListViewItem)sender;
            switch (e.Key)
            {
                case Key.Space:
                    if (item.IsChecked == false)
                        item.IsChecked = true;
                    else
                        item.IsChecked = false;
                    break;
                default:
                    break;
            }
            RefreshCheckedCount();
        }

        /// <summary>
        /// 鼠标左键按下后在tvi上移时改变状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvi_MouseEnter(object sender, MouseEventArgs e)
        {
            // Lets the user drag across rows with the left button held, toggling each row the
            // pointer enters; the null argument is never read by the click handler.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                tvi_PreviewMouseLeftButtonDown(sender, null);
            }
        }




        /// <summary>
        /// 更改filter.IsFilter时
        /// </summary>
        public bool IsFilter
        {
            get { return mIsFilter; }
            set
            {
                // Turning the filter off always shows all stored rows; turning it on with empty
                // text leaves lvMail as it is.
                mIsFilter = value;
                if (!mIsFilter)
                {
                    //关闭过滤
                    lvMail.Items.Clear();
                    for (int i = 0; i < this.mPassListViewItem.Count; i++)
                    {
                        lvMail.Items.Add(this.mPassListViewItem[i]);
                    }
                    return;
                }
                //打开过滤
                mFilterValue = txtFilter.Text;
                if (txtFilter.Text != "")
                {
                    lvMail.Items.Clear();
                    for (int i = 0; i < this.mPassListViewItem.Count; i++)
                    {
                        MCMail mcmTemp = (MCMail)this.mPassListViewItem[i].Tag;
                        // Matches against the address and display name run together, ignoring
                        // case, so a filter can hit either part or text spanning the join.
                        string strValue = mcmTemp.Address;
                        if (mcmTemp.DisplayName != null)
                        {
                            strValue += mcmTemp.DisplayName;
                        }
                        if (strValue.ToLower().Contains(txtFilter.Text.ToLower()))
                        {
                            lvMail.Items.Add(this.mPassListViewItem[i]);
                        }
                    }
                }

            }
        }


        /// <summary>
        /// 文本框内容改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtFilter_Filter(object sender, FilterEventArgs e)
        {
            // Each text change re-runs the filter, and clearing the box shows all rows.
            if (e.Type == FilterEventType.Text)
            {
                mFilterValue = txtFilter.Text;
                //为空时关闭过滤
                if (txtFilter.Text == "")
                {
                    IsFilter = false;
                    return;
                }
                IsFilter = true;
            }
            // Enter shows all rows again but keeps the typed text.
            if (e.Type == FilterEventType.Enter)
            {
                IsFilter = false;
            }
        }


        /// <summary>
        /// 过滤
        /// </summary>
        /// <param name="objItem"></param>
        /// <returns></returns>
        private bool Filter(object objItem)
        {
            // Filter predicate for a row: passes everything when filtering is off, rejects rows
            // whose Tag is null, and otherwise uses the same substring test as IsFilter.
            if (!IsFilter) { return true; }
            MCMail item = (MCMail)((MailCheckedListViewItem)(objItem)).Tag;
            if (item != null)
            {
                string strValue = item.Address;
                if (item.DisplayName != null)
                {
                    strValue += item.DisplayName;
                }
                if (strValue.ToLower().Contains(this.txtFilter.Text.ToLower()))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// 键盘事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+F moves focus to the filter box and applies its current text; Escape clears the
            // text, shows all rows and focuses the list.
            if (e.Key == Key.F)
            {
                if (Keyboard.IsKeyDown(Key.LeftCtrl) ||
                    Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    txtFilter.Focus();
                    IsFilter = true;
                }
            }
            if (e.Key == Key.Escape)
            {
                txtFilter.Text = "";
                IsFilter = false;
                mFilterValue = "";
                lvMail.Focus();
            }
        }

        #endregion

        private void txtFilter_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            //通过鼠标输入修改listview会闪烁
            IsFilter = true;

            txtFilter.Focus();
            txtFilter.SelectAll();
            // Marks the press handled so the text box's own mouse handling does not undo
            // SelectAll.
            e.Handled = true;

        }

        
    }
}
