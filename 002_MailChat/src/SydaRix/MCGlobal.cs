using System;
using System.Linq;
using System.Windows;
using MailChat;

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
    }
}
