using System.Windows;
using System.Windows.Input;

namespace MailChat
{
    /// <summary>
    /// 窗口的按键处理
    /// </summary>
    public static class KeyHelper
    {
        /// <summary>
        /// Esc 关闭按键所在的窗口
        /// </summary>
        public static void Send(object sender, KeyEventArgs e)
        {
            Window wdWindow = sender as Window ?? Window.GetWindow(sender as DependencyObject);
            if (e.Key == Key.Escape && wdWindow != null)
            {
                wdWindow.Close();
            }
        }
    }
}
