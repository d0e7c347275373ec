/*
 * A pop-up window that lists the emojis from EmojiManage.Instance.Emojis and reports the one the
 * user picks. Picking an item sets SelectedEmoji, which raises SelectedEmojiChanged, then clears
 * the list selection and hides the window. The window also hides when it loses activation.
 * ShowWindows places the window next to the window or element holding keyboard focus before
 * showing it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace MailChat
{
    /// <summary>
    /// EmojiWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EmojiWindow : WindowMC
    {
        Emoji mSelectedEmoji = null;
        public Emoji SelectedEmoji
        {
            get
            {
                return mSelectedEmoji;
            }
            set
            {
                mSelectedEmoji = value;
                OnSelectedEmojiChanged();
            }
        }

        public event System.EventHandler SelectedEmojiChanged;
        /// <summary>
        /// Returns early for a null emoji, so setting SelectedEmoji to null raises nothing. The
        /// handler is copied to a local before the null check.
        /// </summary>
        private void OnSelectedEmojiChanged() 
        {
            if (mSelectedEmoji == null)
                return;

            System.EventHandler handler = this.SelectedEmojiChanged;

            if (null != handler)
            {
                handler(this, new EventArgs());
            }
        }

        public EmojiWindow()
        {
            InitializeComponent();

            // The list is filled once here from the manager's current emojis.
            foreach (Emoji emoji in EmojiManage.Instance.Emojis)
            {
                this.lvEmoji.Items.Add(emoji);
            }
        }

        /// <summary>
        /// 会话的表情窗口，显示在发送框的表情按钮处（left、top 为位置，宽高为所在窗口的）
        /// </summary>
        public EmojiWindow(MailChatControl.MCChat mccChat, double dbLeft, double dbTop, double dbWidth, double dbHeight) : this()
        {
            // Position comes from the arguments, while the width and height set only the window's
            // maximum size.
            this.Left = dbLeft;
            this.Top = dbTop;
            this.MaxWidth = dbWidth;
            this.MaxHeight = dbHeight;
        }

        /// <summary>
        /// 表情列表（同 lvEmoji）
        /// </summary>
        public ListView dgrEmojoList
        {
            get { return this.lvEmoji; }
        }

        /// <summary>
        /// 自定义表情的图片（用户数据目录的 Emoticon，ResourcesRegistration 登记的）
        /// </summary>
        public static System.Collections.Generic.List<System.IO.FileInfo> GetEmojiResources(MailChatControl.MCChat mccChat)
        {
            // Collects every file under the Emoticon folder of the user profile, subfolders
            // included; a missing folder gives an empty list.
            System.IO.DirectoryInfo diEmoticon = new System.IO.DirectoryInfo(System.IO.Path.Combine(MailChatControl.AppConfig.UserProfile, "Emoticon"));
            return diEmoticon.Exists ? new System.Collections.Generic.List<System.IO.FileInfo>(diEmoticon.GetFiles("*", System.IO.SearchOption.AllDirectories)) : new System.Collections.Generic.List<System.IO.FileInfo>();
        }

        public void ShowWindows()
        {
            IInputElement iieElement =
                Keyboard.FocusedElement;

            Window wElement = null; ;
            // Walks up the logical tree from the focused element. It stops at a Border without
            // picking a window, or at the first Window it finds.
            while (null != iieElement)
            {
                if (iieElement is Border)
                {
                    break;
                }
                if (iieElement is Window)
                {
                    wElement = iieElement as Window;
                    break;
                }

                iieElement =
                    LogicalTreeHelper.GetParent(
                    iieElement as DependencyObject) as IInputElement;
            }

            // For a non-tool window, the pop-up goes at its top-right corner, overlapping by 4
            // pixels; a window at screen x 100 with width 500 gives Left 596.
            if (null != wElement && wElement.WindowStyle != WindowStyle.ToolWindow)
            {
                this.Left = wElement.PointToScreen(new System.Windows.Point(0, 0)).X +
                    wElement.ActualWidth - 4;
                this.Top = wElement.PointToScreen(new System.Windows.Point(0, 0)).Y;
            }
            else
            {
                // Otherwise, if the walk ended on an element, the position is taken relative to
                // the main window: 3 pixels right of the element and 35 pixels below its top.
                if (iieElement != null)
                {
                    this.Left = (((UIElement)iieElement).TransformToVisual(Application.Current.MainWindow))
                        .Transform(new System.Windows.Point(0, 0)).X
                        + Application.Current.MainWindow.Left + (iieElement as FrameworkElement).ActualWidth + 3;

                    this.Top = (((UIElement)iieElement).TransformToVisual(Application.Current.MainWindow))
                        .Transform(new System.Windows.Point(0, 0)).Y + Application.Current.MainWindow.Top+ 35;
                }
            }
            this.Show();
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            this.Hide();
        }

        private void lvEmoji_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing SelectedItem below re-enters this handler with a null item, which returns
            // at this check; this also lets the same emoji be picked again.
            if (null == this.lvEmoji.SelectedItem) return;
            if (this.lvEmoji.SelectedItem is Emoji)
            { 
                this.SelectedEmoji = this.lvEmoji.SelectedItem as Emoji;
            }
            this.lvEmoji.SelectedItem = null;
            this.Hide();
        }
    }
}
