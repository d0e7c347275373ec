using System.IO;
using System.Windows;
using SydaRix;

namespace MailChat
{
    /// <summary>
    /// 程序入口
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // 收到的群事件在界面线程中改变群列表
            MailChatControl.MCGroupManage.UIDispatcher = this.Dispatcher;

            // 首次运行（程序旁没有 Server.txt）先设置服务器
            this.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            if (!File.Exists(System.AppDomain.CurrentDomain.BaseDirectory + "Server.txt"))
            {
                new ShortcutInfoWindow().ShowDialog();
            }

            this.MainWindow = MailChat.MainWindow.Instance;
            this.ShutdownMode = ShutdownMode.OnMainWindowClose;
            this.MainWindow.Show();

            // 稍候检查更新
            MailChatControl.MCUpdate.Instance.StartUpdate(true);

            // 在主窗口上登录
            LoginOA.ShowLogin(null);
        }
    }
}
