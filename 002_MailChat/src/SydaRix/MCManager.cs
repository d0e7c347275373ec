using MailChat;

namespace SydaRix
{
    public static class MCManager
    {
        /// <summary>
        /// 主窗口（尚未创建时为 null）
        /// </summary>
        public static MainWindow GetMainWindow()
        {
            return MainWindow.CurrentInstance;
        }
    }
}
