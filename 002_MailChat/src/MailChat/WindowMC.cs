using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using MailChat.UMengHelper;

namespace MailChat
{
    /// <summary>
    /// 窗口基类：数据上下文切换、位置初始化、界面线程执行
    /// </summary>
    public class WindowMC : Window
    {
        protected static readonly NLog.Logger mLog = NLog.LogManager.GetLogger("WindowMC");

        /// <summary>
        /// 界面文字（MailChat.Language；在窗口中代替 FrameworkElement.Language）
        /// </summary>
        public new class Language : global::MailChat.Language
        {
        }

        /// <summary>
        /// 可拖动的标题（默认是窗口本身）
        /// </summary>
        protected Window mTitle;

        private Dictionary<WindowSizeMode, int[]> mSizes = new Dictionary<WindowSizeMode, int[]>();

        private bool mWindowResult;
        /// <summary>
        /// 窗口结果（确定为 true）
        /// </summary>
        public bool WindowResult
        {
            get { return mWindowResult; }
            set { mWindowResult = value; }
        }

        private bool mFlatWindowStyle = true;
        /// <summary>
        /// 扁平窗口样式
        /// </summary>
        public bool FlatWindowStyle
        {
            get { return mFlatWindowStyle; }
            set { mFlatWindowStyle = value; }
        }

        public WindowMC()
        {
            mTitle = this;
            this.DataContextChanged += WindowMC_DataContextChanged;
        }

        private void WindowMC_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            RemoveOldDataContext(e.OldValue);

            SetNewDataContext();

            RefreshDataContext();
        }

        protected virtual void RemoveOldDataContext(object objOld)
        {
        }

        protected virtual void SetNewDataContext()
        {
        }

        protected virtual void RefreshDataContext()
        {
        }

        /// <summary>
        /// 获取控件所在的窗口
        /// </summary>
        public static Window GetWindowOwned(DependencyObject doChild)
        {
            return Window.GetWindow(doChild);
        }

        /// <summary>
        /// 初始化位置：在所有者（没有时在屏幕）中居中
        /// </summary>
        public void InitPosition()
        {
            InitPosition(0);
        }

        /// <summary>
        /// 初始化位置：在所有者（没有时在屏幕）中居中，顶部不小于 dbTop
        /// </summary>
        public void InitPosition(double dbTop)
        {
            double dbWidth = double.IsNaN(this.Width) ? this.ActualWidth : this.Width;
            double dbHeight = double.IsNaN(this.Height) ? this.ActualHeight : this.Height;
            Rect rcOwner = (this.Owner != null && this.Owner.WindowState != WindowState.Minimized)
                ? new Rect(this.Owner.Left, this.Owner.Top, this.Owner.ActualWidth, this.Owner.ActualHeight)
                : SystemParameters.WorkArea;
            this.WindowStartupLocation = WindowStartupLocation.Manual;
            this.Left = rcOwner.Left + (rcOwner.Width - dbWidth) / 2;
            this.Top = Math.Max(rcOwner.Top + (rcOwner.Height - dbHeight) / 2, dbTop);
        }

        /// <summary>
        /// 在界面线程中执行
        /// </summary>
        public void ExcuteInUIThread(Action action)
        {
            if (this.Dispatcher.CheckAccess())
                action();
            else
                this.Dispatcher.Invoke(action);
        }

        /// <summary>
        /// 以取消结果隐藏
        /// </summary>
        public void HideCancel()
        {
            this.WindowResult = false;
            this.Hide();
        }

        /// <summary>
        /// Esc 关闭窗口
        /// </summary>
        protected void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }

        /// <summary>
        /// 记录页面并初始化
        /// </summary>
        protected void Initializedt(string strPage)
        {
            UmengSdk.UtrackPage(strPage);
        }

        /// <summary>
        /// 设置某个尺寸模式下的尺寸：标题高、左、宽、内容高、内容宽、边距
        /// </summary>
        protected void SetSize(WindowSizeMode wsmMode, int inTitle, int inLeft, int inWidth, int inContentHeight, int inContentWidth, int inMargin)
        {
            mSizes[wsmMode] = new int[] { inTitle, inLeft, inWidth, inContentHeight, inContentWidth, inMargin };
            if (wsmMode == WindowSizeMode.ImageNormal)
            {
                this.Width = inWidth;
            }
        }
    }
}
