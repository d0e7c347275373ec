using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using MailChat;
using MailChatControl;

namespace SydaRix
{
    /// <summary>
    /// 全局：主窗口与消息提示
    /// </summary>
    public static class MCGlobal
    {
        /// <summary>
        /// 主窗口
        /// </summary>
        public static MainWindow wMain
        {
            get { return MainWindow.Instance; }
        }

        /// <summary>
        /// 当前账号（主窗口选中的账号）
        /// </summary>
        public static MailTalk.Login.Account CurrentAccount
        {
            get { return wMain.CurrentAccount; }
        }

        /// <summary>
        /// 联系人头像
        /// </summary>
        public static readonly MCContactIcoData ContactIcoData = new MCContactIcoData();

        /// <summary>
        /// 两个文字相同（不分大小写）
        /// </summary>
        public static bool AreTheSame(string strA, string strB)
        {
            return string.Equals(strA, strB, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 登录的邮箱
        /// </summary>
        public static MailChatControl.MCMail CurrentMail
        {
            get { return MailChatControl.DataManager.Instance.MMail; }
        }

        /// <summary>
        /// 选中的用户（发通知）
        /// </summary>
        public static readonly System.ComponentModel.BindingList<User> SelectedUsers = new System.ComponentModel.BindingList<User>();

        /// <summary>
        /// 企业通讯录窗口
        /// </summary>
        public static readonly MCEPWindow EPWindow = new MCEPWindow();

        /// <summary>
        /// 在转发选人中
        /// </summary>
        public static bool InForwardSelectMode { get; set; }

        /// <summary>
        /// 最多的转发人数与邀请人数
        /// </summary>
        public static int MaximumForwardCount
        {
            get { return MailChatControl.MCMailChecked.Instance.MaxCount; }
        }

        public static int MaximumInviteCount
        {
            get { return EISConfig.ChatMailCount; }
        }

        private static readonly NLog.Logger mLog = NLog.LogManager.GetLogger("SydaRix");

        public static void LogError(Exception ex)
        {
            mLog.Error(ex);
        }

        /// <summary>
        /// 显示消息，所有者为 moOwner 指定的窗口
        /// </summary>
        public static void ShowMessage(string strMessage, MessageBoxOwner moOwner = MessageBoxOwner.MainWindow)
        {
            Window wdOwner = wMain;
            if (moOwner != MessageBoxOwner.MainWindow)
            {
                wdOwner = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? wdOwner;
            }
            MessageBoxMC.ShowMessage(strMessage, wdOwner);
        }

        /// <summary>
        /// 登录的用户（其邮箱）
        /// </summary>
        public static MCMail CurrentUser
        {
            get { return DataManager.Instance.MMail; }
        }

        /// <summary>
        /// 邮箱是否为登录账号的
        /// </summary>
        public static bool IsCurrent(MCMail mcmMail)
        {
            return mcmMail != null && mcmMail.IsMyMail;
        }

        /// <summary>
        /// 处理界面上等待的事件
        /// </summary>
        public static void DoEvents()
        {
            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Background, new Action(delegate { }));
        }

        /// <summary>
        /// 是/否提示，选“是”时为 true
        /// </summary>
        public static bool BoxShowYesNo(string strMessage, bool blnDefaultYes, Window owner = null)
        {
            return MessageBoxWindow.ShowMessage(owner ?? wMain, MCMessageBoxButtonManage.YesNo, strMessage) == MCMessageBoxButton.Yes;
        }

        public static void Log(string strMessage)
        {
            Tools.Log.Info(strMessage);
        }
    }
}
