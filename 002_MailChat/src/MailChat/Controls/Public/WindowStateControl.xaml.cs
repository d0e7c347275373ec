/*
 * Draws a window's caption buttons and sends each click to up to two targets: the parent, when it
 * implements IRealityWindowState, and the WPF Window that hosts the control. Both targets are
 * found once in the Loaded handler, so clicks before Loaded do nothing. Each click handler calls
 * the interface first and then sets or closes the host Window, acting on every target that is not
 * null.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MailChat
{
    /// <summary>
    /// WindowStateControl.xaml 的交互逻辑
    /// </summary>
    public partial class WindowStateControl : UserControlMC
    {
        /// <summary>
        /// Null when ParentWindow is not an IRealityWindowState; in that case the Max and Normal
        /// buttons never swap, because only this object's event drives them.
        /// </summary>
        private IRealityWindowState mParentWindow;
        private Window mOtherWindow;
        public WindowStateControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.mParentWindow = this.ParentWindow as IRealityWindowState;
            if (null != this.mParentWindow)
            {
                this.mParentWindow.RealityWindowStateChanged += MParentWindow_RealityWindowStateChanged;
            }
            this.btnMin.ToolTip = "最小化";
            this.btnMax.ToolTip = "最大化";
            this.btnNormal.ToolTip = "还原";
            this.btnClose.ToolTip = "关闭";
            // Window.GetWindow walks up from this control to the Window that contains it, so this
            // can be set even when mParentWindow stays null.
            this.mOtherWindow = Window.GetWindow(this);
        }

        private void MParentWindow_RealityWindowStateChanged(object sender, EventArgs e)
        {
            if (null != mParentWindow)
            {
                // Only Normal shows Maximize; Maximized and Minimized both show Restore instead.
                if (WindowState.Normal == mParentWindow.RealityWindowState)
                {
                    this.btnMax.Visibility = Visibility.Visible;
                    this.btnNormal.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.btnMax.Visibility = Visibility.Collapsed;
                    this.btnNormal.Visibility = Visibility.Visible;
                }
            }
        }

        private void btnMin_Click(object sender, RoutedEventArgs e)
        {
            if (null != mParentWindow)
            {
                mParentWindow.ChanageWindowStateToMini();
            }
            if (null != mOtherWindow)
            {
                mOtherWindow.WindowState = WindowState.Minimized;
            }
        }

        private void btnMax_Click(object sender, RoutedEventArgs e)
        {
            if (null != mParentWindow)
            {
                mParentWindow.ChanageWindowStateToMax();
            }
            if (null != mOtherWindow)
            {
                mOtherWindow.WindowState = WindowState.Maximized;
            }
        }

        private void btnNormal_Click(object sender, RoutedEventArgs e)
        {
            if (null != mParentWindow)
            {
                mParentWindow.ChanageWindowStateToNormal();
            }
            if (null != mOtherWindow)
            {
                mOtherWindow.WindowState = WindowState.Normal;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (null != mParentWindow)
            {
                // RealityClose is called before the host Window is closed.
                mParentWindow.RealityClose();
            }
            if (null != mOtherWindow)
            {
                mOtherWindow.Close();
            }
        }
    }
}
