/*
 * Drives the client's main window: one lazily created instance reached through Instance, a
 * maximize that sizes the window to the primary display's work area instead of keeping the system
 * Maximized state, title-bar dragging that first restores a maximized window, and a module bar
 * whose buttons swap ccModule.Content between lazily built chat, contact and net-disk controls.
 * The maximize state lives in mIsMaximized with the saved normal bounds mNormalSize and
 * mNormalLocation; Maxmized writes them, Normal and TopDragMove read them, and RealityWindowState
 * combines them with WindowState. It also keeps the logged-in accounts and the selected one, which
 * sets the title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using System.ComponentModel;
using System.Windows.Ink;
using System.Runtime.InteropServices;
using System.Linq.Expressions;
using System.Security.Principal;
using System.Resources;
using System.Net.Sockets;
using System.Management;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Converters;
using MimeKit;
using System.Xml.Serialization;
using System.Diagnostics.Eventing.Reader;
using System.Security.Policy;
using System.Data.SQLite;
using System.Windows.Forms.Integration;
using System.Runtime.Remoting;
using System.Net.Mime;
using MailChatControl;
using SydaRix;

namespace MailChat
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : ControlManageWindow, IRealityWindowState
    {
        /// <summary>
        /// The single window, created on the first read of Instance; CurrentInstance returns it
        /// without creating it.
        /// </summary>
        private static MainWindow mInstance = null;
        /// <summary>
        /// Guards both the creation in Instance and the read in CurrentInstance.
        /// </summary>
        private static object mInstanceLockObject = new object();

        public static MainWindow Instance
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Double-checked creation: the outer test skips the lock once the window exists,
                // and the inner test stops a second thread that also saw null from building
                // another window after the first leaves the lock. Because this constructs a WPF
                // window, the first read must come from an STA thread, normally the UI thread that
                // will own it.
                if (mInstance == null)
                {
                    lock (mInstanceLockObject)
                    {
                        if (mInstance == null)
                        {
                            mInstance = new MainWindow();
                        }
                    }
                }
                return mInstance;
            }
        }

        /// <summary>
        /// Another name for Instance; reading it creates the window the same way.
        /// </summary>
        public static MainWindow mainHandle
        {
            get { return Instance; }
        }

        //解决RDP远程桌面竞速的问题，打开时错误的会使用最早的实例
        public static MainWindow CurrentInstance
        {
            // Unlike Instance, this never constructs a window, so it returns null until Instance
            // has been read once.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                lock (mInstanceLockObject)
                {
                    return mInstance;
                }
            }
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Private, so Instance is the only way to get a window. InitializeComponent comes first
        /// because it builds the named XAML elements the class uses; the constructor then
        /// subscribes to GroupWindow.ShowGroupRequested so a group picked in search opens its chat
        /// through OpenChat in this window.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private MainWindow()
        {
            // 初始化化所有组件 默认参数init
            InitializeComponent();

            InitResize();

            // 搜索中选中的群：在消息模块中打开该群的会话
            GroupWindow.ShowGroupRequested += (sender, e) => OpenChat(MCChatsMgr.Instance.GetChat(e.Value));
        }

        /// <summary>
        /// Draws the user's attention, taking one of two paths depending on whether the window can
        /// be seen now.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void doOtherProcess()
        {
            // A minimized or hidden window is shown, shaken and flashed; a window already on
            // screen is only made topmost and focused. Both paths end in BlinkTask, and Topmost is
            // left true.
            if (
                WindowState == System.Windows.WindowState.Minimized ||
                Visibility != System.Windows.Visibility.Visible
            )
            {
                ShowActivateNoChangedWidth();
                JitterWindow();
                BlinkTask();
            }
            else
            {
                Topmost = true;
                Focus();
                BlinkTask();
            }
        }

        /// <summary>
        /// Win32 FlashWindow: with bInvert true, each call flips the caption and taskbar button
        /// between the active and inactive look once.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool FlashWindow(IntPtr hWnd, bool bInvert);

        /// <summary>
        /// 任务栏闪烁提醒
        /// </summary>
        private void BlinkTask()
        {
            // Skipped when the window is already active. Before the window has a native handle,
            // WindowInteropHelper.Handle is IntPtr.Zero and that is what gets passed.
            if (!this.IsActive)
            {
                FlashWindow(new WindowInteropHelper(this).Handle, true);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Instance_MCUserOnSystemNoticeCallback(object sender, MCUserMessageEventArgs<MCNotice> e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SystemEvents_PowerModeChanged(object sender, Microsoft.Win32.PowerModeChangedEventArgs e)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LoginMail_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }


        #region Window 拖拽大小调整 手动BIND

        /// <summary>
        /// Raises the System.Windows.Window.Loaded event.
        /// </summary>
        /// <param name="e">A System.Windows.RoutedEventArgs that contains the event
        /// data.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_Loaded(object sender, RoutedEventArgs e) { InitRealityWindowState(); }

        /// <summary>
        /// Raises the System.Windows.Window.Closing event.
        /// </summary>
        /// <param name="e">A System.ComponentModel.CancelEventArgs that contains the event
        /// data.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) { }

        /// <summary>
        /// Raises the System.Windows.Window.Closed event.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_Closed(object sender, System.EventArgs e) { }
        #endregion

        #region 拖拽移动 MainWindow Position

        /// <summary>
        /// Raises the System.Windows.UIElement.MouseMove attached event reports that the
        /// mouse Position has changed.
        /// </summary>
        /// <param name="e">The event data.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Border_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // MouseMove also fires with no button held, and Window.DragMove throws
            // InvalidOperationException unless the left button is down, so only a held left button
            // starts a move.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                TopDragMove();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LeftDragMove()
        {
            // Tested again here because this method is public and may be called outside a mouse
            // handler, where no event button state is at hand.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// 拖动标题栏：最大化时先还原，鼠标仍在标题栏上同样比例的位置
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void TopDragMove()
        {
            // With the emulated maximize the window is really in Normal state, so without this it
            // would be dragged at full work-area size. Position, left and top are read before
            // Normal() changes Left and Width. Example: maximized width 1000 at Left 0 with the
            // mouse at X 250 gives ratio 0.25 and screen X 250; with a saved normal width of 400
            // the new Left is 250 - 400 × 0.25 = 150, so the mouse sits 100 into the 400-wide
            // window, the same quarter.
            if (mIsMaximized)
            {
                Point ptMouse = Mouse.GetPosition(this);
                double dbRatio = ptMouse.X / this.ActualWidth;
                double dbLeft = this.Left + ptMouse.X;
                double dbTop = this.Top;
                Normal();
                this.Left = dbLeft - mNormalSize.Width * dbRatio;
                // Top stays at the maximized top, so the title bar stays under the mouse
                // vertically.
                this.Top = dbTop;
            }
            // Runs in both cases, so a just-restored window keeps following the same press.
            LeftDragMove();
        }
        #endregion

        #region 拖拽调整MainWindow大小

        /// <summary>
        /// Cursor for each of the eight resize directions: opposite edges and opposite corners
        /// share one double-headed arrow, such as TopLeft and BottomRight with SizeNWSE.
        /// </summary>
        private static Dictionary<ResizeDirection, Cursor> mCursors = new Dictionary<ResizeDirection, Cursor>()
        {
            { ResizeDirection.Top,          Cursors.SizeNS },
            { ResizeDirection.Bottom,       Cursors.SizeNS },
            { ResizeDirection.Left,         Cursors.SizeWE },
            { ResizeDirection.Right,        Cursors.SizeWE },
            { ResizeDirection.TopLeft,      Cursors.SizeNWSE },
            { ResizeDirection.BottomRight,  Cursors.SizeNWSE },
            { ResizeDirection.TopRight,     Cursors.SizeNESW },
            { ResizeDirection.BottomLeft,   Cursors.SizeNESW },
        };

        private bool mCanResize = true;
        private HwndSource _HwndSource;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitResize() { }
        #endregion

        #region 拖拽调整MainWindow大小（简约）

        /// <summary>
        /// Raises the System.Windows.UIElement.MouseMove attached event reports that the
        /// mouse Position has changed.
        /// </summary>
        /// <param name="e">The event data.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_MouseMove(object sender, MouseEventArgs e) { }

        /// <summary>
        /// Raises the System.Windows.UIElement.MouseDown attached event reports that the mouse
        /// Button has been pressed down.
        /// </summary>
        /// <param name="e">The event data.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ResizePressed(object sender, MouseEventArgs e) { }

        /// <summary>
        /// Perform an action related to the resizing direction.
        /// </summary>
        /// <param name="direction">The resizing direction.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ResizeWindow(ResizeDirection direction)
        {
        }

        #endregion Window拖拽2 拖拽大小调整

        #region WindowVisibility 处理

        /// <summary>
        /// 当前窗体真实的状态改变时发生
        /// </summary>
        public event EventHandler RealityWindowStateChanged;

        /// <summary>
        /// Called from Window_Loaded. A window opening as Maximized goes through Maxmized, which
        /// saves RestoreBounds as the normal bounds and switches to the work-area-sized Normal
        /// state.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitRealityWindowState()
        {
            // 以最大化开始的窗口同样只占满工作区（StateChanged 不会为初始状态发生）
            if (this.WindowState == System.Windows.WindowState.Maximized)
            {
                Maxmized();
            }
        }

        /// <summary>
        /// 当前窗体真实的状态
        /// </summary>
        public System.Windows.WindowState RealityWindowState
        {
            // The emulated maximize leaves WindowState at Normal, so mIsMaximized decides between
            // Maximized and Normal. Minimized is tested first because minimizing keeps
            // mIsMaximized set. Example: maximized then minimized reads Minimized, and after a
            // restore from the taskbar it reads Maximized again.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.WindowState == System.Windows.WindowState.Minimized ? System.Windows.WindowState.Minimized : mIsMaximized ? System.Windows.WindowState.Maximized : System.Windows.WindowState.Normal; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Minimized only changes WindowState and keeps the saved bounds, Maximized takes
                // the work-area path, and every other value goes to Normal.
                if (value == System.Windows.WindowState.Minimized)
                {
                    Minimized();
                }
                else if (value == System.Windows.WindowState.Maximized)
                {
                    Maxmized();
                }
                else
                {
                    Normal();
                }
            }
        }

        /// <summary>
        /// 当 RealityWindowState_Changed 当前窗体的真实状态改变时
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnRealityWindowStateChanged()
        {
            // Null when nobody has subscribed. Each raise passes this window and EventArgs.Empty,
            // so handlers must read RealityWindowState to learn the new state.
            if (RealityWindowStateChanged != null)
            {
                RealityWindowStateChanged(this, EventArgs.Empty);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Minimized()
        {
            // Unlike Maxmized and Normal, this does not raise RealityWindowStateChanged itself.
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// 最大化：占满工作区（无边框窗口的 WindowState.Maximized 会遮住任务栏），记下还原的大小和位置
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Maxmized()
        {
            // Saved only on entry, so a repeat call while already maximized does not overwrite the
            // normal bounds with the work-area bounds. RestoreBounds gives the bounds the window
            // had in Normal state.
            if (!mIsMaximized)
            {
                Rect rcNormal = this.RestoreBounds;
                mNormalSize = rcNormal.Size;
                mNormalLocation = rcNormal.Location;
                mIsMaximized = true;
            }
            // SystemParameters.WorkArea is the primary display's area without the taskbar.
            // WindowState goes back to Normal so the explicit bounds below are the ones shown.
            // Example: a work area from 0,0 sized 1920×1040 places the window at 0,0 with that
            // size.
            Rect rcWork = SystemParameters.WorkArea;
            this.WindowState = System.Windows.WindowState.Normal;
            this.Left = rcWork.Left;
            this.Top = rcWork.Top;
            this.Width = rcWork.Width;
            this.Height = rcWork.Height;
            OnRealityWindowStateChanged();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Normal()
        {
            // Setting Normal first brings back a minimized window. The saved bounds are applied
            // only when leaving the emulated maximize, so a window that was Normal before
            // minimizing keeps its size and place. The event is raised either way.
            this.WindowState = System.Windows.WindowState.Normal;
            if (mIsMaximized)
            {
                mIsMaximized = false;
                this.Left = mNormalLocation.X;
                this.Top = mNormalLocation.Y;
                this.Width = mNormalSize.Width;
                this.Height = mNormalSize.Height;
            }
            OnRealityWindowStateChanged();
        }

        /// <summary>
        /// ChanageWindowStateToMini, ToMax and ToNormal all go through the RealityWindowState
        /// setter and so share its three paths.
        /// </summary>
        public void ChanageWindowStateToMini()
        {
            this.RealityWindowState = System.Windows.WindowState.Minimized;
        }

        public void ChanageWindowStateToMax()
        {
            this.RealityWindowState = System.Windows.WindowState.Maximized;
        }

        public void ChanageWindowStateToNormal()
        {
            this.RealityWindowState = System.Windows.WindowState.Normal;
        }

        /// <summary>
        /// 还原
        /// </summary>
        public void Restore()
        {
            // Same as ChanageWindowStateToNormal: leaves the emulated maximize with the saved
            // bounds, or only un-minimizes.
            ChanageWindowStateToNormal();
        }

        /// <summary>
        /// 真正关闭
        /// </summary>
        public void RealityClose()
        {
            // Goes through Window.Close, which raises Closing before the window closes.
            this.Close();
        }
        #endregion

        #region 窗口改变相关

        /// <summary>
        /// Bounds saved by Maxmized on entering the emulated maximize; they are meaningful only
        /// while mIsMaximized is true.
        /// </summary>
        Size mNormalSize;
        Point mNormalLocation;
        /// <summary>
        /// True from Maxmized until Normal; minimizing leaves it set so a restore returns to the
        /// maximized layout.
        /// </summary>
        bool mIsMaximized = false;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Border_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 任务栏应用按钮最小化时 经过RealityWindowState_Changed 事件 修改了属性 后触发 StateChanged 事件
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_StateChanged(object sender, EventArgs e)
        {
            // 系统的最大化（如 Win+↑）同样改为占满工作区
            if (this.WindowState == System.Windows.WindowState.Maximized)
            {
                // A system maximize is replaced by the work-area maximize, which raises
                // RealityWindowStateChanged itself.
                Maxmized();
            }
            else
            {
                // Minimized and Normal only notify; mIsMaximized is unchanged here, so after a
                // restore from minimized RealityWindowState can still report Maximized.
                OnRealityWindowStateChanged();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) { }

        /// <summary>
        /// 显示置顶 不会激动
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ShowActivateNoChangedWidth() { }

        /// <summary>
        /// 显示激活
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ShowActivate() { }

        /// <summary>
        /// 窗口震动
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void JitterWindow() { }

        /// <summary>
        /// 模块内容区在屏幕上的位置（设备像素）
        /// </summary>
        public Rect GetMoveRect()
        {
            // PointToScreen converts the module area's top-left and bottom-right corners, and the
            // two-point Rect spans them. Example: client area at screen 100,100 at 100% scaling
            // and ccModule at 200,50 inside it, 600×400 in size, gives 300,150 to 900,550.
            // PointToScreen throws InvalidOperationException when ccModule has no presentation
            // source, as before the window is shown.
            return new Rect(ccModule.PointToScreen(new Point(0, 0)), ccModule.PointToScreen(new Point(ccModule.ActualWidth, ccModule.ActualHeight)));
        }
        #endregion

        #region PreviewKeyDown 全局

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e) { }
        #endregion

        #region LogProcessInfo 输出程序运行相关信息

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LogProcessInfo() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LogMemory() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LogMainWindowsIsEnabled() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void LogUnreadMessages() { }
        #endregion

        #region MCUser MCModule RadionBtn 处理

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void CheckedModule(MCModule mcmModule) { }

        /// <summary>
        /// MCUser CurrModule
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshCheckedModule() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_Activated(object sender, EventArgs e) { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_Deactivated(object sender, EventArgs e) { }

        /// <summary>
        /// Chooses content by which button made the call: cbChat shows the chat tabs, cbContact the
        /// contact control, and any other sender leaves the content as it is. Neither the checked
        /// state nor e is read, which lets callers pass null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Module_CheckedChanged(object sender, RoutedEventArgs e) { ccModule.Content = sender == cbChat ? ChatMessageTab : sender == cbContact ? EISWindow : ccModule.Content; }
        #endregion

        #region MCUser MCModule.CHAT 处理
        /// <summary>
        /// Opens the first chat flagged unread in the manager's order; when none is unread the
        /// double-click does nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void cbChat_MouseDoubleClick(object sender, MouseButtonEventArgs e) { MCChat mccUnread = MCChatsMgr.Instance.Chats.FirstOrDefault(c => c.IsUnread); if (mccUnread != null) OpenChat(mccUnread); }

        private ChatMessageTabControl mChatMessageTab;

        /// <summary>
        /// 消息模块：会话的标签页
        /// </summary>
        public ChatMessageTabControl ChatMessageTab
        {
            // Created on first access and reused, so switching modules keeps the same tab control.
            get { return mChatMessageTab ?? (mChatMessageTab = new ChatMessageTabControl()); }
        }

        /// <summary>
        /// 在消息模块中打开会话
        /// </summary>
        public void OpenChat(MCChat mccChat)
        {
            // Module_CheckedChanged is called directly because setting IsChecked to true when it
            // is already true raises no Checked event, and the chat tabs must be showing before
            // SetChat.
            cbChat.IsChecked = true;
            Module_CheckedChanged(cbChat, null);
            ChatMessageTab.SetChat(mccChat);
        }
        #endregion

        #region MCUser MCModule.CRM 处理
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btnCRM_Click(object sender, RoutedEventArgs e) { }
        #endregion

        #region MCUser MCModule.OA 处理
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btnOA_Click(object sender, RoutedEventArgs e) { }
        #endregion

        #region MCUser MCModule.MAIL 处理
        /// <summary>
        /// Mailbox loading and folder sync run on the thread pool, so the click returns at once;
        /// the task is not awaited, and ?. skips the sync when no folder is current.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btnMail_Click(object sender, RoutedEventArgs e) { System.Threading.Tasks.Task.Run(() => { PelteRo.MCMailbox.Instance.InitData(); PelteRo.MCMailbox.Instance.CurrentFolder?.Synchronization(); }); }
        /// <summary>
        /// Same order as OpenChat, for the contact module: check the button, show the contact
        /// control directly, then select the item.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SelectedEISContact(EISContactTreeViewItem eisItem) { cbContact.IsChecked = true; Module_CheckedChanged(cbContact, null); EISWindow.SelectedEISContact(eisItem); }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SelectedMail(MCMail mcmMail) { cbContact.IsChecked = true; Module_CheckedChanged(cbContact, null); EISWindow.SelectedMail(mcmMail); }
        #endregion

        #region MCUser MCModule.SETTINGS 处理
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void cbSettings_Click(object sender, RoutedEventArgs e) { }
        #endregion

        #region SDK: ChatManage RtbTextBox (Drag) 等 处理
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InitDragHandler() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void rtbTextBox_Drop(object sender, System.Windows.DragEventArgs e) { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void rtbTextBox_DragOver(object sender, System.Windows.DragEventArgs e) { }
        #endregion

        #region SDK: ChatManage RtbTextBox (Paste) 等 处理
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InitPastingHandler() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_Paste(object sender, ExecutedRoutedEventArgs e) { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_CanPaste(object sender, CanExecuteRoutedEventArgs e) { }

        #endregion

        #region MCUser MCModule.SETTINGS CmdExecut 处理
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UnSelectChat() { }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UnSelectAllChat() { }
        #endregion

        #region MCUser MCModule.NOTICE 处理
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btnNotice_Click(object sender, RoutedEventArgs e)
        {
            NoticeWindow.ShowNotices();
        }

        private void btnSendNotice_Click(object sender, RoutedEventArgs e) { SydaRix.SendNoticeWindow.SendNotice(); }
        #endregion

        #region MCUser MCModule.CONTACT 处理
        private ContactControl mContactControl;

        /// <summary>
        /// 联系人模块（通讯录）
        /// </summary>
        public ContactControl EISWindow
        {
            get { return mContactControl ?? (mContactControl = new ContactControl()); }
        }
        #endregion

        #region MCUser MCModule.NETDISK 处理
        /// <summary>
        /// Null until InitNetDisk; StopNetDisk and HasNetDiskTask treat null as nothing running.
        /// </summary>
        private NetDiskControl mNetDiskControl;

        /// <summary>
        /// 网盘账号与网盘根目录
        /// </summary>
        public MCNetDiskManage NetDiskAccount
        {
            get { return MCNetDiskManage.Instance; }
        }

        /// <summary>
        /// Read through the MCNetDiskManage singleton on each access.
        /// </summary>
        public MCNetDiskFile NetDiskRoot
        {
            get { return NetDiskAccount.Root; }
        }

        /// <summary>
        /// Creates the control once; later calls keep the existing one.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void InitNetDisk() { if (mNetDiskControl == null) mNetDiskControl = new NetDiskControl(); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StartNetDisk() { InitNetDisk(); mNetDiskControl.Start(); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void StopNetDisk() { if (mNetDiskControl != null) mNetDiskControl.Stop(); }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool HasNetDiskTask() { return mNetDiskControl != null && mNetDiskControl.HasUploadTask(); }
        /// <summary>
        /// Shows the same instance that StartNetDisk and StopNetDisk act on.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btnCloud_Click(object sender, RoutedEventArgs e) { InitNetDisk(); ccModule.Content = mNetDiskControl; }
        #endregion

        #region 登录的账号
        /// <summary>
        /// Accounts in the order they were added; AddAccountOA skips one already present.
        /// </summary>
        private List<MailTalk.Login.Account> mAccounts = new List<MailTalk.Login.Account>();
        private MailTalk.Login.Account mCurrentAccount;

        /// <summary>
        /// 登录的账号
        /// </summary>
        public List<MailTalk.Login.Account> Accounts
        {
            get { return mAccounts; }
        }

        /// <summary>
        /// 选中的账号
        /// </summary>
        public MailTalk.Login.Account CurrentAccount
        {
            get { return mCurrentAccount; }
        }

        /// <summary>
        /// 加入登录成功的账号
        /// </summary>
        public void AddAccountOA(MailTalk.Login.Account account)
        {
            // Contains uses Account's Equals, so what counts as a duplicate follows that type's
            // equality.
            if (!mAccounts.Contains(account))
            {
                mAccounts.Add(account);
            }
        }

        /// <summary>
        /// 模块栏是否可用（登录后可用）
        /// </summary>
        public void SetXMEnabled(bool blnEnabled)
        {
            // Disabling spModule also disables every control inside it, since IsEnabled is
            // inherited down the element tree.
            spModule.IsEnabled = blnEnabled;
        }

        /// <summary>
        /// 选中账号：标题显示其用户名
        /// </summary>
        public void ClickQDAccount(MailTalk.Login.Account account)
        {
            // The account is stored before the title is built, so a null account is kept and then
            // throws at UserName. Example: UserName user1 gives the title MailChat - user1. The
            // CurrentUser change notice is sent only after both are updated.
            mCurrentAccount = account;
            this.Title = "MailChat - " + account.UserName;
            MailChatControl.UGlobalVariable.OnPropertyChanged("CurrentUser");
        }
        #endregion

        #region MCMail IsPreviewOK

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void AnythingSeensOK() { }
        #endregion

        #region MCMail 消息引用快

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ChatManage_CheckQuoteHandler(object sender, EventArgs e) { }
        #endregion

        #region MCModule.SIDEBAR_OKR

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btnSidebarOKR_Click(object sender, RoutedEventArgs e) { }
        #endregion
    }
}
