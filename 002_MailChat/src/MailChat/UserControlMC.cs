using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MailChat.UMengHelper;

namespace MailChat
{
    /// <summary>
    /// 控件基类：数据上下文切换、加载卸载、所在窗口
    /// </summary>
    public class UserControlMC : UserControl
    {
        public static readonly DependencyProperty BackClickProperty = DependencyProperty.Register(
            "BackClick", typeof(object), typeof(UserControlMC), new PropertyMetadata(null));

        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(
            "IsSelected", typeof(bool), typeof(UserControlMC), new PropertyMetadata(false));

        protected object mMyDataContext;
        protected int mMyDataContextType;

        /// <summary>
        /// 已选中
        /// </summary>
        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public UserControlMC()
        {
            this.DataContextChanged += UserControlMC_DataContextChanged;
            this.Loaded += (sender, e) => OnLoaded();
            this.Unloaded += (sender, e) => OnUnloaded();
        }

        private void UserControlMC_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == System.Windows.Data.BindingOperations.DisconnectedSource)
            {
                // 列表重建时移出的项（其数据为 DisconnectedSource）：不再显示，数据不变
                return;
            }

            if (e.OldValue != null)
            {
                RemoveOldDataContext(e.OldValue);
            }

            mMyDataContext = e.NewValue;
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

        protected virtual void OnLoaded()
        {
        }

        protected virtual void OnUnloaded()
        {
        }

        /// <summary>
        /// 有鼠标事件的控件显示手形光标
        /// </summary>
        protected void ManageCursor()
        {
            this.Cursor = this.IsEnabled ? Cursors.Hand : null;
        }

        /// <summary>
        /// 所在窗口
        /// </summary>
        public Window ParentWindow
        {
            get { return Window.GetWindow(this); }
        }

        /// <summary>
        /// 所在窗口
        /// </summary>
        public Window WindowForm
        {
            get { return this.ParentWindow; }
        }

        /// <summary>
        /// 主窗口
        /// </summary>
        public MainWindow MainForm
        {
            get { return MainWindow.Instance; }
        }

        /// <summary>
        /// 最大化或还原主窗口
        /// </summary>
        public void MaxRestoreForm()
        {
            if (this.MainForm.RealityWindowState == WindowState.Maximized)
                this.MainForm.Restore();
            else
                this.MainForm.ChanageWindowStateToMax();
        }

        /// <summary>
        /// 最顶层的所有者窗口
        /// </summary>
        public Window GetTopWindow()
        {
            Window wdTop = this.ParentWindow;
            while (wdTop != null && wdTop.Owner != null)
            {
                wdTop = wdTop.Owner;
            }
            return wdTop;
        }

        /// <summary>
        /// 在所在窗口上显示消息框
        /// </summary>
        public void ShowMessageBox(string strMessage)
        {
            MessageBoxMC.ShowMessage(strMessage, this.ParentWindow);
        }

        /// <summary>
        /// 记录页面并初始化
        /// </summary>
        protected void Initializedt(string strPage)
        {
            UmengSdk.UtrackPage(strPage);
        }

        /// <summary>
        /// 关闭所在窗口
        /// </summary>
        public void Close()
        {
            Window wdParent = this.ParentWindow;
            if (wdParent != null)
            {
                wdParent.Close();
            }
        }
    }
}
