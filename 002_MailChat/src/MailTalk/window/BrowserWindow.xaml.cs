/*
 * Hosts a web page in a child window that is sized and centred over the area reported by the main
 * window's GetMoveRect. The static OpenOne creates, owns and shows a new window, while OpenUrl
 * loads a page into an existing instance; Check re-shows a window and navigates only when the
 * address differs from the one OpenUrl stored. Each of the three builds the final address the same
 * way: it adds a from marker and, when an account is signed in, that account's id as query
 * parameters, then navigates the wb control. Window_Closed raises IsClosed so holders of a
 * reference can tell the window has closed.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MailTalk.Tools;
using System.Windows.Threading;

namespace MailChat
{
    /// <summary>
    /// 因为使用嵌入的方式，CefSharp会影响 WPF playcontrol的显示， 故用WindowsFormsHost 会导致弹出窗口捕获焦点异常， 暂时用 WPF 的 WebBrowser 
    /// BrowserWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BrowserWindow : Window 
    {
        private string DefaultTitle { get; set; }
        private bool IsSourceModule { get; set; }
        private string UrlPart { get; set; }
        private string DefaultUrl { get; set; }
        /// <summary>
        /// Set by Window_Closed; callers can check it before reusing an instance, since a closed
        /// WPF window cannot be shown again.
        /// </summary>
        public bool IsClosed { get; set; }

        public BrowserWindow()
        {
            InitializeComponent();
          
        }


        /// <summary>
        /// 初始化窗口大小
        /// </summary>
        private void InitWindowSize()
        {
            // Treats everything above a 16:9 content area as title bar, e.g. ActualWidth 1220 and
            // ActualHeight 736.25 give 736.25 - 686.25 = 50.
            int titlebarheight = (int)(ActualHeight - ActualWidth * 9 / 16);
            Rect rt = (Application.Current.MainWindow as MainWindow).GetMoveRect();
            // Primary screen height minus work area height gives the taskbar height, e.g. 1080 -
            // 1040 = 40.
            double taskbarheight = System.Windows.SystemParameters.PrimaryScreenHeight - SystemParameters.WorkArea.Height;

            // Vertical room below the top of the move rectangle, e.g. 1080 - 40 - 100 = 940.
            double workareaheight = System.Windows.SystemParameters.PrimaryScreenHeight - taskbarheight - rt.Top;
            System.Windows.Media.Matrix matrix = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformFromDevice;


            // Converts the rectangle's top-right corner with the main window's device-to-logical
            // transform so it can be compared with Left.
            Point righttop = matrix.Transform(new System.Windows.Point(rt.Right, rt.Top));

            double mainwindowwidth = righttop.X - Application.Current.MainWindow.Left;
            // Centres the window horizontally between the main window's left edge and the
            // converted right edge, then shifts it 10 units left.
            Left = (mainwindowwidth - Width) / 2 + Application.Current.MainWindow.Left - 10;
            if (workareaheight > Height)
            {
                // When it fits, the window is centred in the free height, e.g. (940 - 736.25) / 2
                // + 100 - 50 = 151.875.
                Top = (workareaheight - Height) / 2 + rt.Top - titlebarheight;
            }
            else
            {
                // When it does not fit, the window is pinned near the rectangle's top and shrunk
                // to the free height minus 16.
                Top = rt.Top - 15 - titlebarheight;
                Height = workareaheight - 16;
            }
            Title = DefaultTitle;


        }


        /// <summary>
        /// 打开URL
        /// </summary>
        /// <param name="strUrl"></param>
        public void OpenUrl(string strUrl)
        {
            OpenUrl(strUrl, null);
        }


        /// <summary>
        /// 打开URL
        /// </summary>
        /// <param name="strUrl"></param>
        /// <param name="title"></param>
        public void OpenUrl(string strUrl, string title)
        {
            DefaultUrl = strUrl;
            Width = 1220;
            // Width 1220 gives 1220 * 9 / 16 + 50 = 736.25, a 16:9 page plus 50 units for the
            // title bar.
            Height = Width * 9 / 16 + 50;
            InitWindowSize(); //初始化窗口位置到播放窗口的中心

            DefaultTitle = title;
            Title = DefaultTitle + "正在加载...";

            string strUrl1 = strUrl;
            if (strUrl.IndexOf("?") > -1)
            {
                strUrl1 += "&from=QQMailChat";
            }
            else
            {
                strUrl1 += "?from=QQMailChat";
            }

            // The account id goes on with "&" in both branches because the from marker has already
            // opened the query.
            if (MailTalk.Login.AccountListManage.Current != null)
            {
                if (strUrl.IndexOf("?") > -1)
                {
                    strUrl1 += "&accountid=" + MailTalk.Login.AccountListManage.Current.UserId;
                    wb.Navigate(new Uri(strUrl1));
                }
                else
                {
                    strUrl1 += "&accountid=" + MailTalk.Login.AccountListManage.Current.UserId;
                    wb.Navigate(new Uri(strUrl1));
                }
            }
            else
            {
                wb.Navigate(new Uri(strUrl1));

            }
        }


        /// <summary>
        /// 检查URL ，然后跳转
        /// </summary>
        /// <param name="strUrl"></param>
        public void Check(string strUrl)
        {
            Show();
            Activate();
            // Returns after showing the window when the address equals the one OpenUrl stored;
            // OpenOne does not set DefaultUrl and Check does not update it.
            if (DefaultUrl == strUrl)
            {
                return;
            }

            string strUrl1 = strUrl;
            if (strUrl.IndexOf("?") > -1)
            {
                strUrl1 += "&from=QQMailChat";
            }
            else
            {
                strUrl1 += "?from=QQMailChat";
            }

            if (MailTalk.Login.AccountListManage.Current != null)
            {
                if (strUrl.IndexOf("?") > -1)
                {
                    strUrl1 += "&accountid=" + MailTalk.Login.AccountListManage.Current.UserId;
                    wb.Navigate(new Uri(strUrl1));
                }
                else
                {
                    strUrl1 += "&accountid=" + MailTalk.Login.AccountListManage.Current.UserId;
                    wb.Navigate(new Uri(strUrl1));
                }
            }
            else
            {
                wb.Navigate(new Uri(strUrl1));
            }
        }


        /// <summary>
        /// 打开URL 
        /// </summary>
        /// <param name="strUrl"></param>
        public static BrowserWindow OpenOne(string strUrl)
        {
            return OpenOne(strUrl, null, null);
        }


        /// <summary>
        /// 打开URL
        /// </summary>
        /// <param name="strUrl"></param>
        /// <param name="title"></param>
        public static BrowserWindow OpenOne(string strUrl, string title,string urlPart)
        {
            // The window is shown before sizing, so the ActualWidth and ActualHeight that
            // InitWindowSize reads come from a displayed window.
            BrowserWindow bw = new BrowserWindow();
            // Owning the window by the main window keeps it above the main window.
            bw.Owner = Application.Current.MainWindow;
            bw.Show();
            bw.Activate();

            bw.Width = 1220;
            bw.Height = bw.Width * 9 / 16 + 50;
            bw.InitWindowSize(); //初始化窗口位置到播放窗口的中心
            
            bw.DefaultTitle = title;
            bw.UrlPart = urlPart;
            bw.Title = bw.DefaultTitle + "正在加载...";

            string strUrl1 = strUrl;
            if (strUrl.IndexOf("?") > -1)
            {
                strUrl1 += "&from=QQMailChat";
            }
            else
            {
                strUrl1 += "?from=QQMailChat";
            }

            if (MailTalk.Login.AccountListManage.Current != null)
            {
                if (strUrl.IndexOf("?") > -1)
                {
                    strUrl1 += "&accountid=" + MailTalk.Login.AccountListManage.Current.UserId;
                    bw.wb.Navigate(new Uri(strUrl1));
                }
                else
                {
                    strUrl1 += "&accountid=" + MailTalk.Login.AccountListManage.Current.UserId;
                    bw.wb.Navigate(new Uri(strUrl1));
                }
            }
            else
            {
                bw.wb.Navigate(new Uri(strUrl1));
            }

            return bw;
        }


        private void Window_Closed(object sender, EventArgs e)
        {
            IsClosed = true;
        }
    }
}
