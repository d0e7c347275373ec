using System.Windows;
using MailChat;

namespace MailTalk.Tools
{
    /// <summary>
    /// 提示框
    /// </summary>
    public static class Alert
    {
        /// <summary>
        /// 在界面线程上显示提示，不等待关闭
        /// </summary>
        public static void ShowAlertAsync(string strMessage)
        {
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() => MessageBoxMC.ShowMessage(strMessage, Application.Current.MainWindow)));
        }

        /// <summary>
        /// 在界面线程上显示提示，关闭后执行 acClosed
        /// </summary>
        public static void ShowAlertAsync(string strMessage, System.Action acClosed)
        {
            Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                MessageBoxMC.ShowMessage(strMessage, Application.Current.MainWindow);
                acClosed();
            }));
        }
    }
}
