/*
 * Shows a small floating card for one mail contact next to the mouse pointer, and tracks the most
 * recently opened card in the static mLastContactSimpleInfo. ShowContactSimpleInfo closes a
 * tracked card for another address before opening a new one. Window_Closed clears the static
 * reference only when the closing window is the one being tracked. The card closes itself when
 * deactivated unless the mouse is over it, and its buttons act on the bound MCMail: adding it to
 * contacts, opening a chat, editing details or the remark, changing the icon and toggling
 * importance.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MailChat
{
    /// <summary>
    /// ContactSimpleInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ContactSimpleInfoWindow : Window
    {
        /// <summary>
        /// 初始化添加联系人信息窗口
        /// </summary>
        public ContactSimpleInfoWindow()
        {
            // Attached before InitializeComponent, so it is already in place while the XAML is
            // loaded.
            AppDomain.CurrentDomain.ResourceResolve += ResourceResolveHandler.AssemblyResolve;
            InitializeComponent();
            spLeft.Visibility = Visibility.Collapsed;
        }

        private static bool mIsShow = false;//保存提示窗口是否被显示
        private static bool mIsShowIng;//提示窗口是否是显示过程中
        /// <summary>
        /// 获取提示窗口是否被显示
        /// </summary>
        public static bool IsShow
        {
            set 
            {
                // Equal values return early, so IsShowChanged fires only on a real change, with
                // null sender and arguments.
                if (mIsShow == value)
                    return;

                mIsShow = value; 
                
                if (mIsShowChanged != null)
                    mIsShowChanged(null, null);
            }
            get { return mIsShow; }
        }
        /// <summary>
        /// 获取或设置提示窗口是否是显示过程中
        /// </summary>
        public static bool IsShowIng
        {
            set
            {
                // Shares mIsShowChanged with IsShow, so subscribers must read both flags to know
                // which one changed.
                if (mIsShowIng == value)
                    return;

                mIsShowIng = value;

                if (mIsShowChanged != null)
                    mIsShowChanged(null, null);
            }
            get { return mIsShowIng; }
        }

        private static EventHandler mIsShowChanged;
        /// <summary>
        /// 提示窗口是否被显示发生变化时触发该事件
        /// </summary>
        public static event EventHandler IsShowChanged
        {
            add
            {
                mIsShowChanged += value;
            }
            remove
            {
                mIsShowChanged -= value;
            }
        }

        /// <summary>
        /// Raised only through OnToHandle, with null sender and arguments.
        /// </summary>
        private static EventHandler mToHandle;
        public static event EventHandler ToHandle
        {
            add
            {
                mToHandle += value;
            }
            remove
            {
                mToHandle -= value;
            }
        }

        static void OnToHandle()
        {
            if (mToHandle != null)
                mToHandle.Invoke(null, null);
        }
        /// <summary>
        /// 重写用于显示弹出窗口的处理方法
        /// </summary>
        /// <param name="arrangeBounds"></param>
        /// <returns></returns>
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            return base.ArrangeOverride(arrangeBounds);
        }

        private static ContactSimpleInfoWindow mLastContactSimpleInfo;//保存最近一次被打开的联系人信息的窗口
        /// <summary>
        /// 显示联系人的详细信息
        /// </summary>
        /// <param name="mcmMail">联系人信息数据类</param>
        public static void ShowContactSimpleInfo(MailChatControl.MCMail mcmMail)
        {
            // If the tracked card already shows the same address, nothing changes: that card stays
            // open and the new MCMail is not bound. Addresses are compared with ordinal,
            // case-sensitive string equality.
            if (mLastContactSimpleInfo != null && (mLastContactSimpleInfo.DataContext as MailChatControl.MCMail).MMailAddress == mcmMail.MMailAddress)
                return;
            if(mLastContactSimpleInfo != null)
                CloseContactSimpleInfo();
            ContactSimpleInfoWindow csiw = new ContactSimpleInfoWindow();
            csiw.DataContext = mcmMail;
            // Window_Closed is hooked on each instance, so the tracked reference is released
            // however the card gets closed.
            csiw.Closed += csiw.Window_Closed;
            Point pScreen = MAiTool.GetScreenMousePoint();
            // Example: a pointer at (400, 300) places the card's top-left corner at (412, 290), 12
            // units right of and 10 units above the pointer.
            csiw.Left = pScreen.X + 12;
            csiw.Top = pScreen.Y - 10;
            csiw.IsTabStop = false;
            // Stored before Show, so MouseInto and the close logic refer to this card from the
            // moment it appears.
            mLastContactSimpleInfo = csiw;
            csiw.Show();
        }

        /// <summary>
        /// 关闭联系人详细信息窗口
        /// </summary>
        public static void CloseContactSimpleInfo()
        {
            if (mLastContactSimpleInfo != null)
            {
                // The static field is cleared by Window_Closed, not here.
                mLastContactSimpleInfo.Close();
            }
        }

        /// <summary>
        /// 获取当前鼠标是否在窗口上
        /// </summary>
        /// <returns></returns>
        public static bool MouseInto()
        {
            // Reads the tracked card, which is not necessarily the calling window, and requires
            // that a card is being tracked.
            return mLastContactSimpleInfo.IsMouseOver;
        }

        #region 事件
        /// <summary>
        /// 失去焦点时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Deactivated(object sender, EventArgs e)
        {
            // Losing activation closes the card unless the pointer is still over it, so moving
            // into the card keeps it open.
            if (!MouseInto())
                CloseContactSimpleInfo();
        }

        /// <summary>
        /// 窗口关闭时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            // If an older card closes after a newer one has become the tracked card, the newer
            // reference is kept.
            if (mLastContactSimpleInfo == this)
            {
                mLastContactSimpleInfo = null;
            }
        }
        /// <summary>
        /// 点击加入通讯录按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            MailChatControl.MCMail mcmMail = (MailChatControl.MCMail)DataContext;
            // The flag is set on the MCMail first, then RefreshMCMail and the manager's
            // RefreshMails are called in that order.
            mcmMail.IsContact = true;
            mcmMail.RefreshMCMail();
            MailChatControl.MCMailContactManage.Instance.RefreshMails();
        }
        /// <summary>
        /// 点击聊天按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChat_Click(object sender, RoutedEventArgs e)
        {
            // Looks up the chat for the contact's Mail through MCChatsMgr and hands it to the main
            // window.
            MainWindow.Instance.OpenChat(MailChatControl.MCChatsMgr.Instance.GetChat(((MailChatControl.MCMail)DataContext).Mail));
        }
        /// <summary>
        /// 点击编辑按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // The second argument is false here and true in btnEditRemark_Click; that flag is the
            // only difference between the two buttons.
            SydaRix.SydaRixManager.ShowEditContactInfo((MailChatControl.MCMail)DataContext, false);
        }
        /// <summary>
        /// 点击修改备注按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEditRemark_Click(object sender, RoutedEventArgs e)
        {
            SydaRix.SydaRixManager.ShowEditContactInfo((MailChatControl.MCMail)DataContext, true);
        }
        private void conIcon_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Falls back to a new MCIcon when the contact has none, without attaching it to the
            // contact here. The icon is placed in SydaRixManager.mciEditIcon before the modal
            // editor opens.
            MailChatControl.MCIcon mciIcon = ((MailChatControl.MCMail)DataContext).Icon ?? new MailChatControl.MCIcon();
            SydaRix.SydaRixManager.mciEditIcon = mciIcon;
            new SydaRix.EditIconWindow(mciIcon, mciIcon.MIcon).ShowDialog();
        }
        /// <summary>
        /// DataContext发生改变时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            MailChatControl.MCMail mcmMail = (MailChatControl.MCMail)e.NewValue;
            // The chat button is disabled for quitted employees.
            btnChat.IsEnabled = !mcmMail.IsEmployeeQuitted;
            mcmMail.PropertyChanged += Icon_PropertyChanged;
            RefreshIcon();
        }
        /// <summary>
        /// 显示的联系人信息数据类发生改变的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Icon_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
        private void RefreshIcon()
        {
        }
        /// <summary>
        /// 取消重要勾选时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbIsImportant_Unchecked(object sender, RoutedEventArgs e)
        {
            SetImportant(false);
        }

        private void SetImportant(bool blnImportant)
        {
            MailChatControl.MCMail mcmMail = (MailChatControl.MCMail)DataContext;
            // An unchanged state returns at once, so setting the same value again neither
            // refreshes the mail nor touches the groups.
            if (mcmMail.IsImportant == blnImportant) return;
            mcmMail.IsImportant = blnImportant;
            mcmMail.RefreshMCMail();
            // When ImportantGroups is null, only the flag and the refresh apply; group membership
            // is updated only when that collection exists.
            if (MailChatControl.MCMailContactManage.Instance.ImportantGroups == null) return;
            if (blnImportant)
                MailChatControl.MCMailContactManage.Instance.AddMailToImportantGroups(mcmMail);
            else
                MailChatControl.MCMailContactManage.Instance.RemoveMailToImportantGroups(mcmMail);
        }
        /// <summary>
        /// 勾选重要时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbIsImportant_Checked(object sender, RoutedEventArgs e)
        {
            SetImportant(true);
        }
        #endregion
    }
}
