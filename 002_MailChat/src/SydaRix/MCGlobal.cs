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
        /// 显示消息，所有者为 moOwner 指定的窗口
        /// </summary>
        public static void ShowMessage(string strMessage, MessageBoxOwner moOwner = MessageBoxOwner.MainWindow)
        {
            Window wdOwner = wMain;
            if (moOwner == MessageBoxOwner.SydaRixWindow)
            {
                wdOwner = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? wdOwner;
            }
            MessageBoxMC.ShowMessage(strMessage, wdOwner);
        }
    }
}
