/*
 * Implements a modal dialog for picking mail recipients, built around the shared MCMailChecked
 * singleton that holds the checked list. ShowSelectorWindow seeds the singleton with the current
 * receivers and attaches this window to its list-change and limit events. It then binds the list
 * view to the checked collection and blocks in ShowDialog. Typing in the filter box opens a popup
 * FilterContactControl, and choosing a mail or department there checks addresses into the
 * singleton. OK hands subscribers a copy of the checked list before closing, and Window_Closed
 * detaches from the singleton and calls StopChecked.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using MailChatControl;
using MailChat;
using System.Collections;
using System.ComponentModel;
namespace SydaRix
{
    /// <summary>
    /// EmailAddressWindows.xaml 的交互逻辑
    /// </summary>
    public partial class EmailAddressWindows : WindowMC
    {
        /// <summary>
        /// Backing delegate for MyHandler, invoked only from btnOk_Click.
        /// </summary>
        private EventHandler<MyEventArgs> mMyHandler;
        private bool mIsFilter;
        /// <summary>
        /// Created on the first filter request that is not the more entry, then reused as the
        /// popup's child.
        /// </summary>
        private FilterContactControl mFilterChat;

        /// <summary>
        /// Private, so instances come only from ShowSelectorWindow, which does the required
        /// singleton wiring.
        /// </summary>
        private EmailAddressWindows()
        {

            InitializeComponent();
        }

        #region 窗口处理

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Explicit accessors keep the delegate in a field so btnOk_Click can null-check and invoke
        /// it directly.
        /// </summary>
        public event EventHandler<MyEventArgs> MyHandler
        {
            add { mMyHandler += value; }
            remove { mMyHandler -= value; }
        }

        /// <summary>
        /// 创建生成窗口
        /// </summary>
        /// <param name="_myHandler"></param>
        public static void ShowSelectorWindow(Window opener, EventHandler<MyEventArgs> _myHandler
            , List<MCMail> _myReceivers)
        {
            EmailAddressWindows eawWindow = new EmailAddressWindows();
            eawWindow.Owner = opener;
            eawWindow.MyHandler += _myHandler;
            // Seeding runs before the handlers are attached, so list changes it causes are not
            // seen by this window.
            MCMailChecked.Instance.StartChecked(_myReceivers);
            MCMailChecked.Instance.AllCheckedMail.ListChanged += eawWindow.AllCheckedMail_ListChanged;
            MCMailChecked.Instance.CheckedMailToMax += eawWindow.ContactTreeViewItem_CheckedMailToMax;
            // Binds the singleton's own collection, so checks and unchecks made anywhere through
            // MCMailChecked show up in the list.
            eawWindow.lvMaill.ItemsSource = MCMailChecked.Instance.AllCheckedMail;
            // Blocks until the window closes; the singleton handlers stay attached until
            // Window_Closed removes them.
            eawWindow.ShowDialog();
        }

        /// <summary>
        /// 已到最多可选的数量
        /// </summary>
        private void SetMaxCount(int inMaxCount)
        {
            // The text takes the limit from MCMailChecked.Instance.MaxCount.
            this.lblItemCount.Text = string.Format("最多只能选择{0}个", MCMailChecked.Instance.MaxCount);
        }


        private void Window_Closed(object sender, EventArgs e)
        {
            // The singleton outlives the window, so leaving these handlers attached would keep the
            // closed window referenced and still receiving events.
            MCMailChecked.Instance.AllCheckedMail.ListChanged -= AllCheckedMail_ListChanged;
            MCMailChecked.Instance.CheckedMailToMax -= ContactTreeViewItem_CheckedMailToMax;
            MCMailChecked.Instance.StopChecked();
        }


        /// <summary>
        /// 获取可以选取的数量
        /// </summary>
        /// <returns></returns>
        private int GetCanSelectedCount()
        {

            return 1;
        }


        /// <summary>
        /// Only ItemAdded is handled: the new mail is read from the sender at NewIndex, and the
        /// first list item whose SelectedMailInfo text matches it is marked selected; items with
        /// null SelectedMailInfo are skipped, and other change types do nothing.
        /// </summary>
        private void AllCheckedMail_ListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType == ListChangedType.ItemAdded)
            {
                MCMail new_mcmail = (MCMail)((IList)sender)[e.NewIndex];
                foreach (MCMail item in this.lvMaill.Items)
                {

                    if (item.SelectedMailInfo == null || item.SelectedMailInfo.ToString() != new_mcmail.ToString())
                    {
                        continue;
                    }
                    else
                    {
                        item.IsSelected = true;
                        return;
                    }

                }
            }
        }

        /// <summary>
        /// Raised by the singleton when the checked count reaches its limit, to show the limit
        /// message.
        /// </summary>
        private void ContactTreeViewItem_CheckedMailToMax(object sender, EventArgs e)
        {

            this.SetMaxCount(this.GetCanSelectedCount());

        }
        private void RowDefinition_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets dragging this row move the whole window.
            this.DragMove();
        }

        private void ToClose()
        {
            this.Close();
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            ToClose();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (mMyHandler != null)
                mMyHandler.Invoke(this, new MyEventArgs(new List<MCMail>(MCMailChecked.Instance.AllCheckedMail)));
            ToClose();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            ToClose();
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is the row's MCMail; any other context is ignored.
            MCMail mcmMail = (sender as FrameworkElement).DataContext as MCMail;
            if (mcmMail != null) MCMailChecked.Instance.UncheckedMail(mcmMail);
        }
        #endregion

        #region 过滤器
        public bool IsFilter { get { return true; } set { } }


        private void txtFilter_Filter(object sender, FilterEventArgs e)
        {
            this.FilterItem(e.FilterKey);
        }

        private void FilterItem(string strFilter)
        {
            // The literal more entry triggers nothing; any other text goes to the popup filter.
            if (strFilter.IsStringSame("更多...") == true)
            {


            }
            else
            {
                // Clears the limit message while a new filter is being typed.
                this.lblItemCount.Text = "";
                if (mFilterChat == null)
                {
                    mFilterChat = new FilterContactControl { CanFilterMail = true, CanFilterDepartment = true, MaxShowCount = 10 };
                    mFilterChat.SelectedContactChanged += MFilterChat_SelectedContactChanged;
                    popFilter.Child = mFilterChat;
                }
                // Empty text closes the popup, but Filter is still called with it.
                popFilter.IsOpen = strFilter.Length > 0;
                mFilterChat.Filter(strFilter);
            }

        }

        private void MFilterChat_SelectedContactChanged(object sender, EventArgs e)
        {
            // A mail is checked directly, a department is expanded to its staff, and any other
            // selection is ignored.
            if (mFilterChat.SelectedContact is MCMail)
            {
                MCMailChecked.Instance.CheckedMail((MCMail)mFilterChat.SelectedContact);
            }
            else if (mFilterChat.SelectedContact is MCDepartment)
            {
                SelectedEISContact((MCDepartment)mFilterChat.SelectedContact);
            }
        }

        #endregion

        public void SelectedEISContact(MCDepartment mcdDepartment)
        {
            // Checks all of the department's staff mail in a single CheckedMail call.
            MCMailChecked.Instance.CheckedMail(mcdDepartment.GetStaffMail());
        }

        #region "KeyDown"


        private void txtFilter_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
        }



        #endregion

        private void txtFilter_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }


    }
}
