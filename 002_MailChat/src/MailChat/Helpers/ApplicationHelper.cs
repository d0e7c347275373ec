using System.Windows;

namespace MailChat
{
    public static class ApplicationHelper
    {
        /// <summary>
        /// 主窗口
        /// </summary>
        public static Window MainWindow
        {
            get { return MailChat.MainWindow.Instance; }
        }
    }
}
