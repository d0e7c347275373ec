/*
 * Holds eight shared WPF routed commands for login, logout, help, feedback, website, settings,
 * about and exit. A static constructor creates each command once, giving it a display name and
 * ControlManageWindow as the owner type, and read-only properties hand out those same instances.
 * The commands hold no logic of their own; an element on the routing path that binds a command
 * with a CommandBinding decides what runs and whether the command is enabled.
 */
using System.Windows.Input;

namespace MailChat
{
    public static class AppCommand
    {
        /// <summary>
        /// Each backing field is assigned only in the static constructor and has no setter, so
        /// every read of a property returns the single instance created there.
        /// </summary>
        private static RoutedCommand mLogin;
        //
        // 摘要:
        //     获取能够触发登录的值System.Windows.Input.RoutedCommand。
        //
        // 返回结果:
        //     能够触发登录的值System.Windows.Input.RoutedCommand。
        public static RoutedCommand Login { get { return mLogin; } }

        private static RoutedCommand mLogout;
        //
        // 摘要:
        //     获取能够触发注销的值System.Windows.Input.RoutedCommand。
        //
        // 返回结果:
        //     能够触发注销的值System.Windows.Input.RoutedCommand。
        public static RoutedCommand Logout { get { return mLogout; } }

        private static RoutedCommand mHelp;
        //
        // 摘要:
        //     获取能够触发显示帮助的值System.Windows.Input.RoutedCommand。
        //
        // 返回结果:
        //     能够触发显示帮助的值System.Windows.Input.RoutedCommand。
        public static RoutedCommand Help { get { return mHelp; } }

        private static RoutedCommand mFeedback;
        //
        // 摘要:
        //     获取能够触发显示意见反馈的值System.Windows.Input.RoutedCommand。
        //
        // 返回结果:
        //     能够触发显示意见反馈的值System.Windows.Input.RoutedCommand。
        public static RoutedCommand Feedback { get { return mFeedback; } }

        private static RoutedCommand mOfficialWebSite;
        //
        // 摘要:
        //     获取能够触发显示官网的值System.Windows.Input.RoutedCommand。
        //
        // 返回结果:
        //     能够触发显示官网的值System.Windows.Input.RoutedCommand。
        public static RoutedCommand OfficialWebSite { get { return mOfficialWebSite; } }

        private static RoutedCommand mSettings;
        //
        // 摘要:
        //     获取能够打开设置窗口的值System.Windows.Input.RoutedCommand。
        //
        // 返回结果:
        //     能够打开设置窗口的值System.Windows.Input.RoutedCommand。
        public static RoutedCommand Settings { get { return mSettings; } }

        private static RoutedCommand mAbout;
        //
        // 摘要:
        //     获取能够显示关于窗口的值System.Windows.Input.RoutedCommand。
        //
        // 返回结果:
        //     能够显示关于窗口的值System.Windows.Input.RoutedCommand。
        public static RoutedCommand About { get { return mAbout; } }

        private static RoutedCommand mExit;
        //
        // 摘要:
        //     获取能够触发关闭的值System.Windows.Input.RoutedCommand。
        //
        // 返回结果:
        //     能够触发关闭的值System.Windows.Input.RoutedCommand。
        public static RoutedCommand Exit { get { return mExit; } }

        /// <summary>
        /// Runs once, before any property is first read, so no getter can return null and all
        /// callers share the same command objects.
        /// </summary>
        static AppCommand()
        {
            // The first argument becomes the command's Name. Every command is registered with the
            // same owner type, ControlManageWindow, even though the commands live in this class.
            AppCommand.mLogin = new RoutedCommand("登录", typeof(ControlManageWindow));
            AppCommand.mLogout = new RoutedCommand("注销", typeof(ControlManageWindow));
            AppCommand.mHelp = new RoutedCommand("帮助", typeof(ControlManageWindow));
            AppCommand.mFeedback = new RoutedCommand("反馈", typeof(ControlManageWindow));
            AppCommand.mOfficialWebSite = new RoutedCommand("网站", typeof(ControlManageWindow));
            AppCommand.mSettings = new RoutedCommand("设置", typeof(ControlManageWindow));
            AppCommand.mAbout = new RoutedCommand("关于", typeof(ControlManageWindow));
            AppCommand.mExit = new RoutedCommand("退出", typeof(ControlManageWindow));
        }
    }
}
