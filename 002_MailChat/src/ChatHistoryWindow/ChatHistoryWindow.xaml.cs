/*
 * Shows a chat history window for each history id and fills it with up to the last 30 lines of a
 * chat cache file. The static MyWindows map keeps one window per id: ShowHistoryWindow reuses a
 * window or builds a new one with data taken from MyData, and CloseHistoryWindow hides the window
 * and unregisters it. doLazyLoad reads the cache file line by line and turns the lines into time
 * labels, image panels and HTML text bubbles. Every element is added to spMessages inside
 * Dispatcher.Invoke. Loading stops early once mIsLoaded turns true or mCurrentChatId no longer
 * matches the file's chat id.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Threading;
using MailChatControl;
using System.IO;
namespace SydaRix
{
    /// <summary>
    /// ChatHistoryWindow.xaml 的交互逻辑
    /// 聊天记录显示窗口
    /// </summary>
    public partial class ChatHistoryWindow : WindowMC
    {
        /// <summary>
        /// Set to the cache file's chat id when a load starts; doLazyLoad returns as soon as this
        /// field no longer equals that id.
        /// </summary>
        private string mCurrentChatId;
        private ChatHistoryMessageReulst mCurrentHistory;
        /// <summary>
        /// One window per history id. A later show for the same id reuses the entry, and
        /// CloseHistoryWindow removes it.
        /// </summary>
        private static Dictionary<string, ChatHistoryWindow> MyWindows = new Dictionary<string, ChatHistoryWindow>();
        /// <summary>
        /// Data for windows created for an id. When an id has no entry here, the new window's
        /// HistoryData stays null.
        /// </summary>
        private static Dictionary<string, ChatHistoryMessageReulst> MyData = new Dictionary<string, ChatHistoryMessageReulst>();
        /// <summary>
        /// While this is true, doLazyLoad renders nothing, and a load in progress stops at its next
        /// check.
        /// </summary>
        private bool mIsLoaded;
        public string HistoryId
        {
            get;
            set;
        }
        public ChatHistoryMessageReulst HistoryData
        {
            get;
            set;
        }
        public ChatHistoryWindow()
        {
            InitializeComponent();
        }
        /// <summary>
        /// DragMove works only while the left button is down, which this MouseLeftButtonDown
        /// handler guarantees.
        /// </summary>
        private void RowDefinition_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            ToClose();
        }
        private void ToClose()
        {
        }
        /// <summary>
        /// An id that is already registered just shows its existing window again, so a hidden
        /// window reappears without reloading. Otherwise a new window gets HistoryData from MyData
        /// (if present) and HistoryId, is shown, and is then registered; the indexer assignment
        /// replaces any entry for the id.
        /// </summary>
        public static void ShowHistoryWindow(string history_id)
        {
            ChatHistoryWindow chatHistoryWindow;
            if (MyWindows.TryGetValue(history_id, out chatHistoryWindow))
            {
                chatHistoryWindow.Show();
            }
            else
            {
                ChatHistoryWindow newWindow = new ChatHistoryWindow();
                ChatHistoryMessageReulst historyData;
                if (MyData.TryGetValue(history_id, out historyData))
                {
                    newWindow.HistoryData = historyData;
                }

                newWindow.HistoryId = history_id;
                newWindow.Show();
                if (MyWindows.ContainsKey(history_id))
                {
                    MyWindows.Remove(history_id);
                }
                MyWindows[history_id] = newWindow;
            }
        }
        /// <summary>
        /// HistoryData must be set before this runs, because its LoadOneWindow result is used
        /// before any other step.
        /// </summary>
        private void doLazyLoad(object o)
        {
            ChatHistoryMessageReulst.CacheFile cacheFile = this.HistoryData.LoadOneWindow();
            if (!this.mIsLoaded)
            {
                // The whole file is read once only to count its lines; rendering then reads it
                // again through the stream.
                int lineCount = File.ReadAllLines(cacheFile.DataFile).Length;
                using (FileStream fileStream = new FileStream(cacheFile.DataFile, FileMode.Open))
                {
                    long position = fileStream.Position;
                    int skipCount = lineCount - 30;
                    this.mCurrentChatId = cacheFile.ChatId;
                    string lastAccount = null;
                    // Each pass reads one line, and position follows the stream, so the loop ends
                    // at the end of the file. mIsLoaded and the chat id are checked both before
                    // and after the read, so a stop request takes effect before that line is
                    // rendered.
                    while (position < fileStream.Length)
                    {
                        if (this.mIsLoaded)
                        {
                            break;
                        }
                        if (this.mCurrentChatId != cacheFile.ChatId)
                        {
                            return;
                        }
                        // Invoke is synchronous: the reading thread waits while the dispatcher
                        // thread sleeps 1 ms, and this happens before every line, whether it is
                        // skipped or not.
                        base.Dispatcher.Invoke(new Action(delegate {
                            
                            Thread.Sleep(1);
                        }), new object[0]);
                        string line = StreamLineReader.ReadLine(fileStream, true, false);
                        position = fileStream.Position;
                        if (this.mIsLoaded)
                        {
                            break;
                        }
                        if (this.mCurrentChatId != cacheFile.ChatId)
                        {
                            return;
                        }
                        if (skipCount-- <= 0)
                        {
                            // Lines for which FS yields null, or whose Message is null, add
                            // nothing and leave lastAccount unchanged.
                            MailChatControl.DateTimeMessage dateTimeMessage = SydaRixGlobal.FS<MailChatControl.DateTimeMessage>(line);
                            if (dateTimeMessage != null)
                            {
                                MailChatControl.DateTimeMessage.ChatMessageItem message = dateTimeMessage.Message;
                                if (message != null)
                                {
                                    // Entries with msg_businesstype 6 show only a time label,
                                    // followed by a 3 ms pause on the dispatcher, and they leave
                                    // lastAccount as it was.
                                    if (message.msg_businesstype == 6)
                                    {
                                        this.AddTimeInfo(dateTimeMessage.ts);
                                        base.Dispatcher.Invoke(new Action(delegate {

                                            Thread.Sleep(3);
                                        }), new object[0]);
                                    }
                                    else
                                    {
                                        string to_account = dateTimeMessage.to_account;
                                        // A time label comes before the first rendered message and
                                        // before each message whose to_account differs from the
                                        // previous one. For to_account values A, A, B, labels
                                        // appear before the first and third messages.
                                        if (lastAccount == null || to_account != lastAccount)
                                        {
                                            this.AddTimeInfo(dateTimeMessage.ts);
                                            base.Dispatcher.Invoke(new Action(delegate {

                                                Thread.Sleep(1);
                                            }), new object[0]);
                                        }
                                        // Messages from HistoryData.EmailUserId place images on
                                        // the right with GetMCDropShadowEffect(true), resolving
                                        // them under HistoryData.Opension.historypath, but their
                                        // text bubbles use ChatContentBubbleAlginType.Left. Other
                                        // senders get the opposite sides, with images resolved
                                        // under SydaRixConfig.MainDataPath.
                                        if (message.from_userid == this.HistoryData.EmailUserId)
                                        {
                                            if (message.msg_type == MessageType.IMAGE)
                                            {


                                                base.Dispatcher.Invoke(new Action(delegate {
                                                    // The image sits in a Path whose geometry is a
                                                    // square outline with curved corners, capped at 400
                                                    // wide; the image brush fills this shape.
                                                    System.Windows.Shapes.Path path = new System.Windows.Shapes.Path();
                                                    path.MaxWidth = 400.0;
                                                    path.Stroke = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom(SydaRixGlobal.GetSKinResource("MC.Color.Gray"));
                                                    path.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                                                    path.Margin = new System.Windows.Thickness(10.0);
                                                    path.Effect = SydaRixGlobal.GetMCDropShadowEffect(true);
                                                    path.Data = Geometry.Parse("M17.667,0 L456.333,0C466.095528,0 474,7.9044719999999998 474,17.667 L474,456.333C474,466.09553 466.095528,474 456.333,474 L17.667,474C7.9044719999999998,474 0,466.09553 0,456.333 L0,17.667C0,7.9044719999999998 7.9044719999999998,0 17.667,0z");
                                                    OpenImageBrush openImageBrush = this.ToOpenBrush(System.IO.Path.Combine(this.HistoryData.Opension.historypath, message.imgpath));
                                                    // When no file exists at the path, ToOpenBrush
                                                    // returns null and only the gray outline is shown.
                                                    if (openImageBrush != null)
                                                    {
                                                        path.Fill = (System.Windows.Media.Brush)openImageBrush;
                                                    }
                                                    this.spMessages.Children.Add(path);
                                                    Thread.Sleep(1);
                                                }), new object[0]);
                                            }
                                            else
                                            {
                                                // The text is converted to HTML first; a result that
                                                // is empty or only whitespace adds no bubble.
                                                string html = SydaRixGlobal.ToHtml(System.Windows.Application.Current.MainWindow, message.text);
                                                if (!string.IsNullOrWhiteSpace(html))
                                                {
                                                    ContentBubble bubble = new ContentBubble(ChatContentBubbleAlginType.Left, html, false);
                                                    base.Dispatcher.Invoke(new Action(delegate {
                                      
                                                        this.spMessages.Children.Add(bubble);
                                                        Thread.Sleep(1);
                                                    }), new object[0]);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            if (message.msg_type == MessageType.IMAGE)
                                            {
                                                base.Dispatcher.Invoke(new Action(delegate {
                                                    System.Windows.Shapes.Path path2 = new System.Windows.Shapes.Path();
                                                    path2.MaxWidth = 400.0;
                                                    path2.Stroke = (System.Windows.Media.Brush)new System.Windows.Media.BrushConverter().ConvertFrom(SydaRixGlobal.GetSKinResource("MC.Color.Gray"));
                                                    path2.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                                    path2.Margin = new System.Windows.Thickness(10.0);
                                                    path2.Effect = SydaRixGlobal.GetMCDropShadowEffect();
                                                    path2.Data = Geometry.Parse("M17.667,0 L456.333,0C466.095528,0 474,7.9044719999999998 474,17.667 L474,456.333C474,466.09553 466.095528,474 456.333,474 L17.667,474C7.9044719999999998,474 0,466.09553 0,456.333 L0,17.667C0,7.9044719999999998 7.9044719999999998,0 17.667,0z");
                                                    string imagePath = System.IO.Path.Combine(SydaRixConfig.MainDataPath, message.imgpath);
                                                    OpenImageBrush openImageBrush2 = this.ToOpenBrush(imagePath);
                                                    if (openImageBrush2 != null)
                                                    {
                                                        path2.Fill = (System.Windows.Media.Brush)openImageBrush2;
                                                    }
                                                    this.spMessages.Children.Add(path2);
                                                    Thread.Sleep(1);
                                                }), new object[0]);
                                            }
                                            else
                                            {
                                                string html2 = SydaRixGlobal.ToHtml(System.Windows.Application.Current.MainWindow, message.text);
                                                if (!string.IsNullOrWhiteSpace(html2))
                                                {
                                                    ContentBubble bubble2 = new ContentBubble(ChatContentBubbleAlginType.Right, html2, false);
                                                    base.Dispatcher.Invoke(new Action(delegate {
                                                   
                                                        this.spMessages.Children.Add(bubble2);
                                                        Thread.Sleep(1);
                                                    }), new object[0]);
                                                }
                                            }
                                        }
                                        // Only rendered chat messages update lastAccount, so
                                        // time-only entries never break a run of messages to the
                                        // same account.
                                        lastAccount = to_account;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
       

        /// <summary>
        /// The label is built inside Dispatcher.Invoke, so a caller on any thread waits until it
        /// has been added to spMessages.
        /// </summary>
        private void AddTimeInfo(string ts)
        {
            base.Dispatcher.Invoke(new Action(delegate {
                
                long timestamp;
                // If ts is not a valid long, TryParse leaves timestamp at 0, and that value is
                // still converted and shown.
                long.TryParse(ts, out timestamp);
                DateTime dateTime = SydaRixGlobal.JsLongToCst(timestamp);
                TextBlock textBlock = new TextBlock();
                textBlock.Foreground = (Brush)new BrushConverter().ConvertFrom(SydaRixGlobal.GetSKinResource("MC.Color.Orange"));
                textBlock.FontFamily = (FontFamily)new FontFamilyConverter().ConvertFrom(SydaRixGlobal.GetSKinResource("MC.Font.System"));
                textBlock.FontSize = SydaRixGlobal.GetSystemFontSize();
                textBlock.TextAlignment = TextAlignment.Center;
                textBlock.HorizontalAlignment = HorizontalAlignment.Stretch;
                textBlock.Padding = new Thickness(0.0, 10.0, 0.0, 10.0);
                // The date and time use the current culture's short formats.
                textBlock.Text = dateTime.ToShortDateString() + " " + dateTime.ToShortTimeString();
                this.spMessages.Children.Add(textBlock);
                Thread.Sleep(1);
            }), new object[0]);
        }
        /// <summary>
        /// 图片文件的画刷，没有文件时为 null
        /// </summary>
        private OpenImageBrush ToOpenBrush(string strPath)
        {
            return File.Exists(strPath) ? new OpenImageBrush(strPath) : null;
        }

        /// <summary>
        /// Does nothing for an unknown id. The window is hidden rather than closed and is dropped
        /// from MyWindows, so the next ShowHistoryWindow for the id builds a new window instead of
        /// showing this one.
        /// </summary>
        public static void CloseHistoryWindow(string history_id)
        {
            if (MyWindows.ContainsKey(history_id))
            {
                MyWindows[history_id].Hide();
                MyWindows.Remove(history_id);
            }
        }
    }
}
