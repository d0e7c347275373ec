using System.Windows;

namespace MailChat
{
    /// <summary>
    /// 主窗口与当前显示的弹出窗口
    /// </summary>
    public static class Mair
    {
        /// <summary>
        /// 当前显示的弹出窗口
        /// </summary>
        public static Window mShowWindow;

        /// <summary>
        /// 主窗口
        /// </summary>
        public static Window mWindow
        {
            get { return MainWindow.Instance; }
        }

        /// <summary>
        /// 记下当前显示的弹出窗口（null 为没有）
        /// </summary>
        public static void ShowWindow(Window wdWindow)
        {
            mShowWindow = wdWindow;
        }
    }
}
