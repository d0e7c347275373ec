using System.Windows;
using System.Windows.Input;
using SydaRix;

namespace MailChat
{
    /// <summary>
    /// 应用命令（AppCommand）的所有者窗口：绑定目标窗口存在的命令
    /// </summary>
    public class ControlManageWindow : WindowMC
    {
        static ControlManageWindow()
        {
            CommandManager.RegisterClassCommandBinding(typeof(ControlManageWindow), new CommandBinding(AppCommand.Settings,
                (sender, e) => new ShortcutInfoWindow() { Owner = sender as Window }.ShowDialog()));
            CommandManager.RegisterClassCommandBinding(typeof(ControlManageWindow), new CommandBinding(AppCommand.Feedback,
                (sender, e) => FeedBackWindow.ShowFeedBack()));
            CommandManager.RegisterClassCommandBinding(typeof(ControlManageWindow), new CommandBinding(AppCommand.Exit,
                (sender, e) => Application.Current.Shutdown()));
        }
    }
}
