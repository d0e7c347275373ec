/*
 * Shows a short-lived warning popup over a parent window and closes it on its own after a set
 * number of seconds. Each static ShowSimpleWarning call builds a new instance and calls
 * ShowWindow, which first closes the popup shown before, so a new warning replaces the previous
 * one. A static field tracks the current popup, and its Closed handler stops that popup's timer
 * and clears the field.
 */
using MailChat.UMengHelper;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MailChat
{
    /// <summary>
    /// SimpleWarningWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SimpleWarningWindow : WindowMC
    {
        /// <summary>
        /// Created in each ShowWindow call; its single tick closes the window, so inSeconds is how
        /// long the popup stays up.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer mShowTimer;
        private static SimpleWarningWindow mLastSimpleWarningWindow;
        private static object mShowLockObject;
        public SimpleWarningWindow()
        {
            UmengSdk.UtrackPage("SimpleWarningWindow");
            InitializeComponent();
        }
        static SimpleWarningWindow()
        {
            mShowLockObject = new object();
        }

        /// <summary>
        /// 显示对话框
        /// </summary>
        /// <param name="strWarning"></param>
        public static void ShowSimpleWarning(string strWarning)
        {
            // The overloads without inSeconds use a 3 second lifetime.
            new SimpleWarningWindow().ShowWindow(ApplicationHelper.MainWindow, strWarning, 3);
        }
        /// <summary>
        /// 显示对话框
        /// </summary>
        /// <param name="strWarning"></param>
        public static void ShowSimpleWarning(string strWarning, int inSeconds)
        {
            new SimpleWarningWindow().ShowWindow(ApplicationHelper.MainWindow, strWarning, inSeconds);
        }
        public static void ShowSimpleWarning(Window Parent, string strWarning)
        {
            new SimpleWarningWindow().ShowWindow(Parent, strWarning, 3);
        }
        public static void ShowSimpleWarning(Window Parent, string strWarning,int inSeconds)
        {
            new SimpleWarningWindow().ShowWindow(Parent, strWarning, inSeconds);
        }
        public void ShowWindow(Window Parent, string strWarning,int inSeconds)
        {
            lock (mShowLockObject)
            {
                if (null != mLastSimpleWarningWindow)
                {
                    // Closing the old popup runs its WindowMC_Closed, which stops its timer and
                    // clears mLastSimpleWarningWindow before this window is stored there below.
                    mLastSimpleWarningWindow.Close();
                }
                this.Owner = Parent;
                mShowTimer = new System.Windows.Threading.DispatcherTimer();
                // For example, inSeconds = 5 gives a 5 second interval, and the tick then closes
                // the popup.
                mShowTimer.Interval = TimeSpan.FromSeconds(inSeconds);
                mShowTimer.Tick += MShowTimer_Tick;
                this.lblWarning.Text = strWarning;
                this.Closed += WindowMC_Closed;
                // Stored before Show so the next ShowWindow call can find and close this popup.
                mLastSimpleWarningWindow = this;
                mShowTimer.Start();
                this.Show();
            }
        }
        private void WindowMC_Closed(object sender, EventArgs e)
        {
            // Stopping the timer and removing the handler keeps a pending tick from closing this
            // window a second time.
            mShowTimer.Stop();
            mShowTimer.Tick -= MShowTimer_Tick;
            if (null != mLastSimpleWarningWindow)
            {
                // The field is cleared only if it still points to this window, so a newer popup
                // stays tracked.
                if (mLastSimpleWarningWindow == this)
                {
                    mLastSimpleWarningWindow = null;
                }
            }
        }

        public void CloseWindow()
        {
            this.Close();
        }

        private void MShowTimer_Tick(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
