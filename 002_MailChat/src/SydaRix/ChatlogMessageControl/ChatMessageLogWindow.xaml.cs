/*
 * Hosts one chat-log window for the whole application. The static ShowMessageLog closes any open
 * instance, builds a new one around an MCChatMessageLog for the given chat, and stores it in the
 * shared mShowWindow field; IsShow and CloseMessageLog read that field and Window_Closed clears
 * it. Assigning MessageLog goes through a dependency property whose callback moves the log to its
 * newest messages. After that, the navigation buttons and a date picker placed under the date
 * button move through the log by calling the log object's own methods. Private handlers can tie
 * this window's size, visibility and minimized state to the main window, and border handlers show
 * resize cursors near the right and bottom edges.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using MailChatControl;
using DateSelectWindow = MailChat.DateSelectWindow;

namespace SydaRix
{
    /// <summary>
    /// 显示会话记录界面
    /// </summary>
    public partial class ChatMessageLogWindow : WindowMC
    {
        #region 字段

        /// <summary>
        /// Separate from the MessageLog dependency property, which stores its value through
        /// GetValue and SetValue rather than in this field.
        /// </summary>
        private MailChatControl.MCChatMessageLog mMessageLog;
        /// <summary>  
        /// 会话改变事件  
        /// </summary>  
        public static event EventHandler IsShowChanged
        {
            add
            {
                // Handlers are kept in a static delegate, so every subscriber stays referenced for
                // the application's lifetime until it is removed.
                mIsShowChanged += value;
            }
            remove
            {
                mIsShowChanged -= value;
            }
        }
        /// <summary>  
        /// 会话改变事件  
        /// </summary>  
        private static EventHandler mIsShowChanged = null;
        /// <summary>
        /// The single open log window, or null. ShowMessageLog sets it, Window_Closed resets it,
        /// and IsShow reports whether it is set.
        /// </summary>
        private static ChatMessageLogWindow mShowWindow = null;

        /// <summary>  
        /// 查询邮件时间范围  
        /// </summary>  
        private DateSelectWindow mDateSelectWindows;

        /// <summary>
        /// 是否处于伴随绑定状态
        /// </summary>
        private bool mIsFollow = false;

        /// <summary>
        /// 防抖
        /// </summary>
        private DispatcherTimer dtTimer;
        /// <summary>
        /// 上次鼠标位置
        /// </summary>
        private System.Windows.Point pnLastMouseMove;
        /// <summary>
        /// 窗体左侧距离
        /// </summary>
        double dbLeft;
        /// <summary>
        /// 窗体顶部距离
        /// </summary>
        double dbTop;

        #endregion

        #region Chat(DependencyProperty)
        /// <summary>  
        /// 会话  
        /// </summary>  
        public MailChatControl.MCChatMessageLog MessageLog
        {
            get { return (MailChatControl.MCChatMessageLog)GetValue(MessageLogProperty); }
            set { SetValue(MessageLogProperty, value); }
        }

        /// <summary>  
        /// 依赖属性，会话改变时，调用OnChatChanged  
        /// </summary>  
        public static readonly DependencyProperty MessageLogProperty =
            DependencyProperty.Register("MessageLog", typeof(MailChatControl.MCChatMessageLog), typeof(ChatMessageLogWindow), new PropertyMetadata(new PropertyChangedCallback(OnChatChanged)));

        /// <summary>  
        /// 回调函数  
        /// </summary>  
        private static void OnChatChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // The property is registered on this class, so obj is expected to be a
            // ChatMessageLogWindow. The callback also runs when null is assigned, which the check
            // below skips.
            ChatMessageLogWindow win = obj as ChatMessageLogWindow;
            if (win.MessageLog != null)
            {
                // 打开时载入会话的全部记录
                win.MessageLog.SkipFootMessages();
            }
        }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public ChatMessageLogWindow()
        {
            // Runs before InitializeComponent, so it comes before any XAML-defined control is
            // created.
            Initializedt("ChatMessageLogWindow/Assembly");

            this.InitializeComponent();

            // The timer is created stopped. Border_MouseLeftButtonDown starts it and
            // Border_MouseLeftButtonUp stops it, so DtTimer_Tick fires every 500 ms only while the
            // left button is held on the border.
            this.dtTimer = new DispatcherTimer();
            this.dtTimer.Interval = TimeSpan.FromMilliseconds(500);
            this.dtTimer.Tick += DtTimer_Tick;
        }


        #region 方法
        /// <summary>  
        /// 指示当前功能设置是否被打开  
        /// </summary>  
        public static bool IsShow
        {
            get
            {
                // True from the moment ShowMessageLog stores a window until Window_Closed runs for
                // it.
                return mShowWindow != null;
            }
        }

        /// <summary>  
        /// 会话改变方法  
        /// </summary>  
        public static void OnIsShowChanged()
        {
            if (mIsShowChanged != null)
            {
                // The sender is null because the event is static. Opening or closing the window
                // does not raise it here; callers must invoke this method themselves.
                mIsShowChanged(null, new EventArgs());
            }
        }

        /// <summary>  
        /// 关闭功能设置窗口  
        /// </summary>  
        public static void CloseMessageLog()
        {
            if (mShowWindow != null)
            {
                // Closing the window is what lets Window_Closed reset mShowWindow to null.
                mShowWindow.Close();
            }
            else
            {
                // With no window open, the method only requests a full garbage collection.
                GC.Collect();
            }
        }

        /// <summary>
        /// 显示会话窗体并设置主要会话。
        /// </summary>
        public static void ShowMessageLog(MailChatControl.MCChat mccChat)
        {
            if (mShowWindow != null)
            {
                // Closes any existing window first so that only one log window exists. The sender
                // is a dummy object and the event args are null, and btnClose_Click uses neither.
                mShowWindow.btnClose_Click(new object(), null);
            }

            ChatMessageLogWindow win = new ChatMessageLogWindow();
            // Setting the property fires OnChatChanged, which calls SkipFootMessages before the
            // window is shown.
            win.MessageLog = new MailChatControl.MCChatMessageLog(mccChat);
            // The filter box, date button and all four paging buttons start disabled for a newly
            // shown log.
            win.txtFilter.IsEnabled = false;
            win.txtFilter.Text = string.Empty;
            win.btnDate.IsEnabled = false;
            win.btnStart.IsEnabled = false;
            win.btnUp.IsEnabled = false;
            win.btnNext.IsEnabled = false;
            win.btnEnd.IsEnabled = false;
            // Recorded before Show, so IsShow is already true while the window is opening.
            mShowWindow = win;
            win.Show();
        }



        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            mShowWindow = null;
        }

        #region 邮件过滤查询
        /// <summary>  
        /// 查询按钮  
        /// </summary>  
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>  
        /// 查询条件修改  
        /// </summary>  
        private void txtFilter_Filter(object sender, FilterEventArgs e)
        {
        }
        #endregion

        #region 绑定查询日期

        /// <summary>
        /// 选择时间按钮打开查询时间窗口
        /// </summary>
        private void btnDate_Click(object sender, RoutedEventArgs e)
        {
            // The picker opens on the date of the earliest message in the log. Each click creates
            // a new picker and replaces the reference in mDateSelectWindows.
            this.mDateSelectWindows = new DateSelectWindow(this.MessageLog.EarliestMessageCreateTime.Date);
            this.mDateSelectWindows.SelectedChanged += MDateSelectWindows_SelectedChanged;
            // PointToScreen gives the button's top-left corner on screen. The picker is placed at
            // the same X and 5 units below the button's bottom edge; for example, a button at Y
            // 300 with height 24 puts the picker at Y 329.
            Point ptButton = this.btnDate.PointToScreen(new Point(0, 0));
            this.mDateSelectWindows.Left = ptButton.X;
            this.mDateSelectWindows.Top = ptButton.Y + this.btnDate.ActualHeight + 5;
            this.mDateSelectWindows.Show();
        }
        private void MDateSelectWindows_SelectedChanged(object sender, EventArgs e)
        {
            if (this.mDateSelectWindows != null)
            {
                // Only the date part of the chosen time is passed to the log before DateSkipLog is
                // called on it.
                this.MessageLog.Date = this.mDateSelectWindows.SelectTime.Date;
                this.MessageLog.DateSkipLog();
            }
        }

        /// <summary>  
        /// 去最顶端按钮  
        /// </summary>  
        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            // All paging is delegated to the MCChatMessageLog; these button handlers keep no
            // position of their own.
            this.MessageLog.SkipTopMessages();
        }

        /// <summary>  
        /// 前进按钮  
        /// </summary>  
        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            this.MessageLog.BackwardMessages();
        }

        /// <summary>  
        /// 后退按钮  
        /// </summary>  
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            this.MessageLog.ForwardMessages();
        }

        /// <summary>  
        /// 去最底端按钮  
        /// </summary>  
        private void btnEnd_Click(object sender, RoutedEventArgs e)
        {
            this.MessageLog.SkipFootMessages();
        }
        #endregion

        /// <summary>  
        /// 删除按钮  
        /// </summary>  
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>  
        /// PreviewKeyDown事件  
        /// </summary>  
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }
        #endregion

        #region 窗体跟随主界面移动
        /// <summary>
        /// 开始跟随
        /// </summary>
        private void StartFollow()
        {
            // Following starts only if a main window exists. Otherwise nothing is subscribed and
            // mIsFollow stays false.
            var main = MCManager.GetMainWindow();
            if (main != null)
            {
                this.mIsFollow = true;
                if (this.WindowState == WindowState.Maximized)
                {
                    //如果打开的时候是最大化的话 需要还原
                    this.WindowState = WindowState.Normal;
                }
                // Each of these four subscriptions is matched by an unsubscription in StopFollow;
                // without that, the main window keeps this window referenced through its handlers.
                main.IsVisibleChanged += Instance_IsVisibleChanged;
                main.SizeChanged += Instance_SizeChanged;
                main.LocationChanged += Instance_LocationChanged;
                //检查主体窗口是否关闭，并同步关闭此窗口
                main.StateChanged += Instance_StateChanged;
            }
            else return;
        }
        /// <summary>
        /// 停止跟随
        /// </summary>
        private void StopFollow()
        {
            var main = MCManager.GetMainWindow();
            if (main != null)
            {
                this.mIsFollow = false;
                main.IsVisibleChanged -= Instance_IsVisibleChanged;
                main.SizeChanged -= Instance_SizeChanged;
                main.LocationChanged -= Instance_LocationChanged;
                main.StateChanged -= Instance_StateChanged;
            }
        }
        /// <summary>
        /// 窗体关闭同步关闭
        /// </summary>
        private void Instance_StateChanged(object sender, EventArgs e)
        {
            var main = MCManager.GetMainWindow();
            // When the main window is minimized, this window is minimized too and nothing else is
            // checked.
            if (main.WindowState == WindowState.Minimized)
            {
                if (this.WindowState != WindowState.Minimized)
                {
                    this.WindowState = WindowState.Minimized;
                }
                return;
            }
            // Any other main-window state restores this window if it was minimized.
            if (this.WindowState == WindowState.Minimized)
                this.WindowState = WindowState.Normal;

            // Checks the main window's native handle; if it no longer identifies a window,
            // StopFollow detaches all four handlers.
            var source = PresentationSource.FromVisual(main) as System.Windows.Interop.HwndSource;
            if (source != null)
            {
                if (!FollowWindowHandle.IsWindow(source.Handle))
                {
                    StopFollow();
                }
            }
        }
        /// <summary>
        /// 显示隐藏
        /// </summary>
        private void Instance_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var main = MCManager.GetMainWindow();
            // Mirrors the main window: visible when it is visible, hidden otherwise. The inner
            // checks avoid reassigning a value that has not changed.
            if (main.IsVisible)
            {
                if (this.Visibility != Visibility.Visible)
                    this.Visibility = Visibility.Visible;
            }
            else
            {
                if (this.Visibility != Visibility.Hidden)
                    this.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// 大小
        /// </summary>
        private void Instance_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RefreshSize();
        }
        /// <summary>
        /// 修改大小
        /// </summary>
        private void RefreshSize()
        {
            var main = MCManager.GetMainWindow();
            if (main != null)
            {
                // Copies the main window's rendered size, so a main window of 1024 by 768 makes
                // this one 1024 by 768.
                this.Width = main.ActualWidth;
                this.Height = main.ActualHeight;
            }
        }
        /// <summary>
        /// 位置
        /// </summary>
        private void Instance_LocationChanged(object sender, EventArgs e)
        {
            // Records this window's own Left and Top, not the main window's position.
            RefreshLoaction();
        }
        #endregion

        #region 移动事件
        private void Window_StateChanged(object sender, EventArgs e)
        {
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
        }
        #endregion

        #region 拖动大小调整

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Storing the press position means the next MouseMove at the same point skips the
            // cursor update.
            this.pnLastMouseMove = e.GetPosition(this);
            dtTimer.Start();
        }

        private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            dtTimer.Stop();
        }

        private void DtTimer_Tick(object sender, EventArgs e)
        {
            // Compares the position stored by RefreshLoaction with this window's current Left and
            // Top.
            if (this.dbLeft != this.Left || this.dbTop != this.Top)
            {
                return;
            }
        }

        private void Border_MouseMove(object sender, MouseEventArgs e)
        {
            // While the left button is held, the cursor is left as it is, so it does not change
            // mid-drag.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                return;
            }
            Point pnPosition = e.GetPosition(this);
            // Half-width of the edge band: a point counts as on an edge when it lies strictly
            // within 5 units of it on either side.
            int inGap = 5;
            if (pnPosition != pnLastMouseMove)
            {
                // The corner is checked first. With ActualWidth 800 and ActualHeight 600, the
                // point (797, 598) is in both bands and gets the diagonal cursor, while (797, 300)
                // matches only the right edge and gets the horizontal one.
                if ((pnPosition.X - inGap < this.ActualWidth && pnPosition.X + inGap > this.ActualWidth) && (pnPosition.Y - inGap < this.ActualHeight && pnPosition.Y + inGap > this.ActualHeight))
                {
                    this.Cursor = Cursors.SizeNWSE;
                }
                else if (pnPosition.X - inGap < this.ActualWidth && pnPosition.X + inGap > this.ActualWidth)
                {
                    this.Cursor = Cursors.SizeWE;
                }
                else if (pnPosition.Y - inGap < this.ActualHeight && pnPosition.Y + inGap > this.ActualHeight)
                {
                    this.Cursor = Cursors.SizeNS;
                }
                else
                {
                    this.Cursor = Cursors.Arrow;
                }
                // Updated only when the position changes, so repeated events at the same point do
                // nothing.
                pnLastMouseMove = pnPosition;
            }
        }

        private void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            // Resets the cursor so that a resize cursor does not remain after the mouse leaves the
            // border.
            this.Cursor = Cursors.Arrow;
        }


        /// <summary>
        /// Stores the current position that DtTimer_Tick later compares against this window's Left
        /// and Top.
        /// </summary>
        private void RefreshLoaction()
        {
            dbLeft = this.Left;
            dbTop = this.Top;
        }
        #endregion
    }
}
