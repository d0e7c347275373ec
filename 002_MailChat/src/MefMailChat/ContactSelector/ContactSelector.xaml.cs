/*
 * Collects mail recipients into a WPF user control. Add builds a small tile in the wpReceivers
 * panel, and in step appends an MCMail to MyReceivers. When the confirm button is clicked, the
 * control sets the parent window's DialogResult to true. It then passes the receiver list, wrapped
 * in MyEventArgs, to MyHandler subscribers. MyWindow must be assigned before that click, because
 * Button_Click uses it without a null check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// ContactSelector.xaml 的交互逻辑
    /// </summary>
    public partial class ContactSelector : UserControlMC
    {
        /// <summary>
        /// ContactIconControl 的数据类型：群、群头像的小图标位置、成员列表
        /// </summary>
        public const int TYPE_GROUP = 3;
        /// <summary>
        /// Each of these is a distinct power of two (8 to 128), so their bits overlap neither one
        /// another nor the low bits of TYPE_GROUP (3).
        /// </summary>
        public const int TYPE_GROUP_WIDTH = 8;
        public const int TYPE_GROUP_RIGHT = 16;
        public const int TYPE_GROUP_BOTTON = 32;
        public const int TYPE_GROUP_RIGHTTOP = 64;
        public const int TYPE_GROUP_TOP = 128;
        /// <summary>
        /// 离职员工头像的边框颜色
        /// </summary>
        public const string SCI_BORDER_BRUSH = "#FFB0B0B0";

        private System.Windows.Window mMyWindow;//我的父窗口
        private EventHandler<MyEventArgs> mMyHandler;//自定义事件

        /// <summary>
        /// The registered name matches the SelectedList wrapper, which reads and writes through
        /// GetValue/SetValue; the default value is null.
        /// </summary>
        public static readonly DependencyProperty SelectedListProperty = DependencyProperty.Register("SelectedList", typeof(IList), typeof(ContactSelector), new UIPropertyMetadata(null));//属性依赖项

        /// <summary>
        /// 获取或设置当前用户控件所属的父窗口
        /// </summary>
        public Window MyWindow
        {
            get { return mMyWindow; }
            set { mMyWindow = value; }
        }
        /// <summary>
        /// 定义自定义事件
        /// </summary>
        public event EventHandler<MyEventArgs> MyHandler
        {
            // Subscriptions go to a private delegate, so Button_Click can test it for null and
            // invoke it directly.
            add { mMyHandler += value; }
            remove { mMyHandler -= value; }
        }
        

        /// <summary>
        /// This same list object is what MyEventArgs carries. Replacing it through the setter
        /// changes which list later Add calls append to.
        /// </summary>
        private List<MailChatControl.MCMail> mMyReceivers = new List<MailChatControl.MCMail>();//联系人列表，用于绑定账号
        public List<MailChatControl.MCMail> MyReceivers
        {
            set { mMyReceivers = value; }
            get { return mMyReceivers; }
        }

        /// <summary>
        /// 初始化通讯录控件
        /// </summary>
        public ContactSelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 当前列表
        /// </summary>
        public IList SelectedList
        {
            get
            {
                return (IList)GetValue(SelectedListProperty);
            }
            set
            {
                SetValue(SelectedListProperty, value);
            }
        }

        /// <summary>
        /// 确定按钮的单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Handlers run after DialogResult is set, and they receive the parent window as
            // sender.
            this.mMyWindow.DialogResult = true;
            if (mMyHandler != null)
                mMyHandler.Invoke(mMyWindow, new MyEventArgs(mMyReceivers));
        }

        public static RoutedUICommand RemoveCommand = new RoutedUICommand(ResMailChat.Contact_Selector_Remove, ResMailChat.UC_ContactSelector_RemoveCommand, typeof(ContactSelector));
        private void RemoveCommand_Execute(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void RemoveCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
        }

        #region VoteMail
        /// <summary>
        /// Each call adds another tile and entry, with no duplicate check. The name must not be
        /// null, because it is trimmed.
        /// </summary>
        public void Add(string strMail, string name="")
        {
            System.Windows.Controls.Grid b=new System.Windows.Controls.Grid();
            b.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            b.Margin = new System.Windows.Thickness(2);
            b.ToolTip = strMail;
            b.Background = new SolidColorBrush(Colors.Green);
            b.Width = 60;
            TextBlock tbkContact = new TextBlock();
            if (name.Trim().Length>0)
                tbkContact.Text = name;
            else
                tbkContact.Text = strMail;
            // Tag always holds the address, even when the name is displayed.
            tbkContact.Tag = strMail;
            MCTools.UseTwoColorThemeWhenForegroundDefault(tbkContact);
            tbkContact.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            tbkContact.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            ContactIconControl cic = new ContactIconControl();
            cic.Width = 26;
            cic.Height = 26;
            cic.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            cic.Margin = new System.Windows.Thickness(0, 3, 9, 0);
            // The icon's data object is the same instance added to mMyReceivers below, so the tile
            // and the receiver list refer to one MCMail.
            MailChatControl.MCMail mcmMail = new MailChatControl.MCMail { MMailAddress = strMail, MPersonName = name, MDeductedNumberIsShow = false };
            cic.DataContext = mcmMail;
            b.Children.Add(tbkContact);
            b.Children.Add(cic);
            // The panel child and the list entry are added together, so tiles and MyReceivers keep
            // the same order and count, as long as only Add changes them.
            wpReceivers.Children.Add(b);
            mMyReceivers.Add(mcmMail);
        }
        #endregion
    }

    /// <summary>
    /// 初始化设置自定义消息类
    /// </summary>
    public class MyEventArgs : EventArgs
    {
        /// <summary>
        /// 初始化设置接受邮件的联系人
        /// </summary>
        /// <param name="_mails"></param>
        public MyEventArgs(List<MailChatControl.MCMail> _mails)
        {
            // Stores the reference it is given, so later changes to that list are visible through
            // Mails.
            mails = _mails;
        }

        private List<MailChatControl.MCMail> mails;//收件人列表
        /// <summary>
        /// 获取或设置联系人列表
        /// </summary>
        public List<MailChatControl.MCMail> Mails
        {
            get { return mails; }
            set { mails = value; }
        }
    }
}
