using System.Windows;
using MailChat;

namespace MailChatControl
{
    /// <summary>
    /// 界面提示
    /// </summary>
    public static class ModelHelper
    {
        /// <summary>
        /// 在界面线程上显示一条系统提示（等待关闭）
        /// </summary>
        public static void sysNotify(string strMessage)
        {
            Tools.Log.Info(strMessage);
            if (Application.Current != null)
            {
                Application.Current.Dispatcher.Invoke(() => MessageBoxMC.ShowMessage(strMessage, Application.Current.MainWindow));
            }
        }
    }
}
