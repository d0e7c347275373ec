/*
 * Shows the system notices in a single window backed by the shared
 * GlobalVariables.NoticeManage.Datas list. ShowNotices creates or reuses the window, records which
 * notice to open and calls ReBind, which rebinds the list and picks the selection. While the
 * window is loaded, it inserts pushed notices at the top and rebinds whenever NoticeManage reports
 * a loaded page. Scrolling to the bottom requests another page through GetMore. Selecting a notice
 * fills in the subject, the contact area and the send button state.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MailChatControl;
using MailTalk;
using MailTalk.Tools;

namespace MailChat
{
    /// <summary>
    /// NoticeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class NoticeWindow : WindowMC
    {
        /// <summary>
        /// Set only when the selected notice has Type 1; otherwise it keeps its previous value.
        /// </summary>
        MCNotice mCurrentItem = null;
        static NoticeWindow mShowWindow;
        /// <summary>
        /// Id of the notice to open; it stays pending until ReBind or the Loaded handler manages to
        /// select it.
        /// </summary>
        string InitSelectedId;
        System.Windows.Controls.ScrollViewer mNoticeScrollViewer;

        public NoticeWindow()
        {
            InitializeComponent();
        }

        public MCNotice CurrentItem
        {
            get { return mCurrentItem; }
            set { mCurrentItem = value; }
        }

        public static void ShowNotices()
        {
            ShowNotices(null);
        }

        /// <summary>
        /// A null notice leaves any pending id in place. New and reused windows are both
        /// repositioned, and ReBind runs in either case.
        /// </summary>
        public static void ShowNotices(MCNotice notice)
        {
            if (mShowWindow == null)
            {
                mShowWindow = new NoticeWindow();
                mShowWindow.Owner = Application.Current.MainWindow;
                mShowWindow.InitPosition();
                mShowWindow.Show();
            }
            else
            {
                mShowWindow.InitPosition();
            }
            Application app = Application.Current;
            if (app != null)
            {
                var main = app.MainWindow as MainWindow;
                mShowWindow.Owner = main;
            }

            if (notice != null)
            {
                mShowWindow.InitSelectedId = notice.Id;
            }

            mShowWindow.ReBind();
        }


        /// <summary>
        /// 重新绑定通知列表，选中要打开的通知（没有时保持当前的或第一条）
        /// </summary>
        public void ReBind()
        {
            // The work is marshalled to the UI thread because ReBind is also reached from
            // NoticeManage's load callback.
            this.ExcuteInUIThread(() =>
            {
                MCNotice mcnSelected = lvNotice.SelectedItem as MCNotice;
                // A pending id takes precedence over the current selection, so opening a specific
                // notice overrides what the user had selected.
                string strId = InitSelectedId ?? (mcnSelected != null ? mcnSelected.Id : null);
                bool blnHasData = GlobalVariables.NoticeManage.Datas.Count > 0;
                // Setting ItemsSource to null first makes the ListView re-read the same collection
                // instance; assigning the same reference again would not refresh it.
                lvNotice.ItemsSource = null;
                lvNotice.ItemsSource = GlobalVariables.NoticeManage.Datas;
                gdContent.Visibility = blnHasData ? Visibility.Visible : Visibility.Hidden;
                tbNoData.Visibility = blnHasData ? Visibility.Hidden : Visibility.Visible;
                // Falls back to the first notice when the id isn't in the list, and to null when
                // the list is empty.
                lvNotice.SelectedItem = GlobalVariables.NoticeManage.Datas.FirstOrDefault(a => a.Id == strId) ?? GlobalVariables.NoticeManage.Datas.FirstOrDefault();
                if (lvNotice.SelectedItem != null)
                {
                    // The pending id is cleared only once the window is loaded and the target has
                    // actually been selected, so a notice on a page not yet fetched is tried again
                    // on the next ReBind.
                    if (IsLoaded && InitSelectedId != null && (lvNotice.SelectedItem as MCNotice).Id == InitSelectedId)
                    {
                        InitSelectedId = null;
                    }
                    lvNotice.ScrollIntoView(lvNotice.SelectedItem);
                }
            });
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            mShowWindow = null;
            Close();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }


        /// <summary>
        /// WindowMC_Unloaded undoes both subscriptions made here.
        /// </summary>
        private void WindowMC_Loaded(object sender, RoutedEventArgs e)
        {

            MailChatNotice.MCUserMessageOnSystemNoticeCallback += Instance_MCUserOnSystemNoticeCallback;
            GlobalVariables.NoticeManage.OnLoadedCallBack += NoticeManage_OnLoadedCallBack;

            // Uses the same null-then-rebind refresh as ReBind, which is needed when ShowNotices
            // has already bound this collection.
            if (lvNotice.ItemsSource == GlobalVariables.NoticeManage.Datas)
            {
                lvNotice.ItemsSource = null;
                lvNotice.ItemsSource = GlobalVariables.NoticeManage.Datas;
            }
            else
            {
                lvNotice.ItemsSource = GlobalVariables.NoticeManage.Datas;
            }
            // For an empty list it shows the no-data panel and fetches a page, but only for a
            // logged-in account, meaning AccountId is above zero.
            if (GlobalVariables.NoticeManage.Datas.Count == 0)
            {
                if (GlobalVariables.AccountId > 0)
                {
                    this.ExcuteInUIThread(() => { gdContent.Visibility = Visibility.Hidden; tbNoData.Visibility = Visibility.Visible; });
                    ThreadHelper.ExcuteByNoNewThread(GetMore);
                }
            }
            else
            {
                if (InitSelectedId == null)
                {
                    lvNotice.SelectedIndex = 0;
                    if (GlobalVariables.NoticeManage.TotalPageFlagBool == 1)
                    {
                        GlobalVariables.NoticeManage.IsInit = true;
                    }
                }
                else
                {
                    // If the notice isn't among the loaded items, another page is requested. The
                    // pending id is cleared either way, so this is the Loaded handler's only
                    // attempt.
                    MCNotice notrv = lvNotice.Items.OfType<MCNotice>().Where(a => a.Id == InitSelectedId).FirstOrDefault();
                    if (notrv != null)
                    {
                        lvNotice.SelectedItem = notrv;
                        lvNotice.ScrollIntoView(notrv);
                    }
                    else
                    {
                        ThreadHelper.ExcuteByNoNewThread(GetMore);
                    }
                    InitSelectedId = null;
                }
            }
            // ScrollChanged is hooked after binding; the viewer comes from lvNotice through the
            // cached NoticeScrollViewer property.
            NoticeScrollViewer.ScrollChanged += NoticeScrollViewer_ScrollChanged;
        }




        private void WindowMC_Unloaded(object sender, RoutedEventArgs e)
        {
            MailChatNotice.MCUserMessageOnSystemNoticeCallback -= Instance_MCUserOnSystemNoticeCallback;
            GlobalVariables.NoticeManage.OnLoadedCallBack -= NoticeManage_OnLoadedCallBack;
            // Clears the static slot only if it still points to this window, so a newer instance
            // isn't lost.
            if (mShowWindow == this)
            {
                mShowWindow = null;
            }
        }

        private void Instance_MCUserOnSystemNoticeCallback(object sender, MCUserMessageEventArgs<MCNotice> e)
        {
            // Pushed notices go in at index 0, so the newest comes first.
            GlobalVariables.NoticeManage.Datas.Insert(0, e.Data);
        }

        void NoticeManage_OnLoadedCallBack(object sender, EventArgs e)
        {
            ReBind();
        }

        /// <summary>
        /// Panels are toggled through ExcuteInUIThread because GetMore is run through ThreadHelper.
        /// A page is then requested, and IsInit is set when the load succeeds and TotalPageFlagBool
        /// equals 1.
        /// </summary>
        private void GetMore()
        {
            if (GlobalVariables.NoticeManage.Datas.Count == 0)
            {
                if (GlobalVariables.AccountId > 0)
                {
                    this.ExcuteInUIThread(() => { gdContent.Visibility = Visibility.Hidden; tbNoData.Visibility = Visibility.Visible; });
                }
            }
            else
            {
                this.ExcuteInUIThread(() => { gdContent.Visibility = Visibility.Visible; tbNoData.Visibility = Visibility.Hidden; });
            }

            bool result = GlobalVariables.NoticeManage.LoadMore(true);
            if (result==true)
            {
                if (GlobalVariables.NoticeManage.TotalPageFlagBool == 1)
                {
                    GlobalVariables.NoticeManage.IsInit = true;
                }

            }


        }

        /// <summary>
        /// Requests the next page only when the viewport sits at the bottom, the content height
        /// changed in this event, and NoticeManage reports its thread state as End, so a second
        /// load doesn't start while one is running.
        /// </summary>
        private void NoticeScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (NoticeScrollViewer.VerticalOffset == NoticeScrollViewer.ScrollableHeight
                && e.ExtentHeightChange != 0)
            {
                if (GlobalVariables.NoticeManage.ThreadState == MCThreadState.End)
                {
                    ThreadHelper.ExcuteByNoNewThread(GetMore);
                }
            }
        }

        /// <summary>
        /// Looked up from lvNotice once and then cached.
        /// </summary>
        public System.Windows.Controls.ScrollViewer NoticeScrollViewer
        {
            get
            {
                if (mNoticeScrollViewer == null)
                {
                    mNoticeScrollViewer = lvNotice.GetScrollViewer();
                }
                return mNoticeScrollViewer;
            }
        }

        private double MessageScrollViewerTop
        {
            get
            {
                return NoticeScrollViewer.VerticalOffset;
            }
        }

        private double MessageScrollViewerBotton
        {
            get
            {
                // Bottom edge of the viewport in content coordinates.
                return NoticeScrollViewer.VerticalOffset + NoticeScrollViewer.ViewportHeight;
            }
        }

        public void OpenNotice(MCNotice notice)
        {
            // Shows the alert unless the viewport is within 0.1 of both the top and the bottom.
            // Example: ExtentHeight 500, ViewportHeight 200 and VerticalOffset 0 give a top of 0
            // and a bottom of 200, and 200 < 499.9, so the alert shows. It is skipped only when
            // all of the content fits.
            if (MessageScrollViewerTop > 0.1 || MessageScrollViewerBotton < NoticeScrollViewer.ExtentHeight - 0.1)
            {
                Alert.ShowAlertAsync("你查阅过往消息会使你错过新消息，返回底部可查看最新消息。", () => { });
            }

            ReBind();
        }

        private void lvNotice_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MCNotice nt = lvNotice.SelectedItem as MCNotice;

            if (nt != null)
            {
                tbNoticeSubject.Text = nt.Subject;
                // Keyword checks run in order and the first match wins. The contact line and copy
                // button show for the first keyword and for "绑定". "cps", matched
                // case-insensitively through ToLower, hides them, and so does "首绑". Because "首绑"
                // is checked before "绑定", subjects containing "首绑" stay hidden even though they
                // also contain "绑定".
                if (nt.Subject.IndexOf(" 已开通创新文化宣传服务")>-1)
                {
                    btnContact.Visibility = Visibility.Visible;
                    tbNoticeContact.Visibility = Visibility.Visible;
                    tbNoticeContact.Text = "客服微信：helpdesk_demo";
                    btnContact.Content = "复制";
                }
                else if (nt.Subject.ToLower().IndexOf("cps") > -1)
                {
                     btnContact.Visibility = Visibility.Hidden;
                    tbNoticeContact.Visibility = Visibility.Hidden;
                    tbNoticeContact.Text = "客服微信：helpdesk_demo";
                    btnContact.Content = "复制";
                }
                else if (nt.Subject.ToLower().IndexOf("首绑") > -1)
                {
                    btnContact.Visibility = Visibility.Hidden;
                    tbNoticeContact.Visibility = Visibility.Hidden;
                    tbNoticeContact.Text = "客服微信：helpdesk_demo";
                    btnContact.Content = "复制";
                }
                else if (nt.Subject.IndexOf("绑定") > -1)
                {
                    btnContact.Visibility = Visibility.Visible;
                    tbNoticeContact.Visibility = Visibility.Visible;
                    tbNoticeContact.Text = "客服微信：helpdesk_demo";
                    btnContact.Content = "复制";
                }
                else
                {
                    btnContact.Visibility = Visibility.Hidden;
                    tbNoticeContact.Visibility = Visibility.Hidden;
                    tbNoticeContact.Text = "客服微信：helpdesk_demo";
                    btnContact.Content = "复制";
                }
                gdNotice.Visibility = Visibility.Visible;


                // Removing "\r\n" first keeps source line breaks out of the result. Regex.Split
                // with a capture group also returns the text inside each tag; the pieces are
                // joined into sb, and both the raw HTML and the joined text are written to the
                // log.
                var matches = new System.Text.RegularExpressions.Regex(@"<(.[^>]*)>").Split(nt.HtmlContent.Replace("\r\n", ""));

                StringBuilder sb = new StringBuilder();
                foreach (var item in matches)
                {
                    if (item.IndexOf("/p>") > -1 || item.IndexOf("/div>") > -1 || item.IndexOf("/title>") > -1)
                    {
                        sb.Append("\r\n");
                    }
                    else
                    {
                        sb.Append(item);
                    }
                }
                LoggerX.Info(nt.HtmlContent);
                LoggerX.Info(sb.ToString());
                LoggerX.Info(sb.ToString());
                // Only notices with Datatype 99 enable the send button.
                if (nt.Datatype == 99)
                {
                    btnSendNotice.IsEnabled = true;
                }
                else
                {
                    btnSendNotice.IsEnabled = false;
                }
                if (nt.Type == 1)
                {
                    mCurrentItem = nt;
                }
            }
        }

        private void btnContact_Click(object sender, RoutedEventArgs e)
        {
            // Copies only the handle shown in tbNoticeContact, without its label.
            Clipboard.Clear();
            Clipboard.SetDataObject("helpdesk_demo");
        }

        /// <summary>
        /// Enables the main window's btnSendNotice, not a control in this window.
        /// </summary>
        private void btnSendNotice_Click(object sender, RoutedEventArgs e)
        {
            Application app = Application.Current;
            if (app != null)
            {
                MainWindow main = app.MainWindow as MainWindow;
                main.btnSendNotice.IsEnabled = true;
            }
        }
    }
}
