/*
 * Shows each chat's message control either as a tab in tbcMessage or in its own ChatWindow, and
 * keeps three per-chat maps: the control, its tab item, and the window currently shown. Setting
 * Chat after load runs SetChat, which activates an open window, otherwise selects a matching tab,
 * otherwise opens a new window. Setting Chat to null closes the child window registered through
 * MultiWindowControl. SwitchPopup moves a tab's control into a new window and drops the tab, while
 * AddChatTabItem puts a chat back into a tab. The window map is filled and emptied by the
 * IsShowChanged handler, so lookups see a window only while it is reported visible.
 */
#pragma warning disable CS8618

using MailChatControl;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace MailChat
{
    /// <summary>
    /// ChatMessageTabControl.xaml 的交互逻辑
    /// </summary>
    public partial class ChatMessageTabControl : UserControlMC
    {
        /// <summary>
        /// One control per chat, reused so that the same control and its state move between a tab
        /// and a popped-out window.
        /// </summary>
        public Dictionary<MCChat, ChatMessageControl> mChatControls = new();
        /// <summary>
        /// Entries stay here after SwitchPopup removes the tab from tbcMessage, so AddChatTabItem
        /// can add the same TabItem back later.
        /// </summary>
        public Dictionary<MCChat, TabItem> mChatToTabItem = new();
        /// <summary>
        /// Holds windows reported visible to ChatWindow_IsShowChanged; GetChatWindow reads nothing
        /// but this map.
        /// </summary>
        public Dictionary<MCChat, ChatWindow> mChatWindows = new();
        public static readonly DependencyProperty ChatProperty = DependencyProperty.Register("Chat", typeof(MCChat), typeof(ChatMessageTabControl), new PropertyMetadata(OnChatChanged));
        public MCChat? Chat
        {
            get { return (MCChat)GetValue(ChatProperty); }
            set { SetValue(ChatProperty, value); }
        }

        private static void OnChatChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Changes made before the control is loaded are ignored, so nothing is opened for
            // them.
            if (obj is ChatMessageTabControl instance && instance.IsLoaded)
            {
                if (instance.Chat is not null)
                {
                    instance.SetChat(instance.Chat);
                }
                else
                {
                    MultiWindowControl.GetChildWindow(instance)?.Close();
                }
            }
        }

        public void SetChat(MCChat mccChat)
        {
            var ts = GetChatTabItem(mccChat);
            var cc = GetChatWindow(mccChat, false);

            // Windows are checked before tabs, so when a chat has both, the window is activated
            // and the tab selection is left alone.
            if (ts is null && cc == null)
            {
                CreateChatWindow(mccChat, GetOrCreateChatMessageControl(mccChat));
                return;
            }

            if (cc != null)
            {
                ActivateWin(cc);
                return;
            }

            if (ts is not null)
            {
                tbcMessage.SelectedItem = ts;
            }

        }

        public void SwitchPopup(MCChat mccChat)
        {
            var chatWinActive = GetChatWindow(mccChat, false);
            if (chatWinActive is not null)
            {
                if (chatWinActive.WindowState is WindowState.Minimized)
                {
                    chatWinActive.WindowState = WindowState.Normal;
                    chatWinActive.Show();
                    return;
                }
                if (chatWinActive.IsVisible is false)
                {
                    chatWinActive.Hide();
                    return;
                }
                ActivateWin(chatWinActive);
                return;
            }
            // The indexer throws KeyNotFoundException when no tab was ever registered for this
            // chat through AddChatTabItem.
            var tab = mChatToTabItem[mccChat];
            // The control kept in the tab's Tag is handed to the new window before the tab is
            // removed, so it is not recreated.
            CreateChatWindow(mccChat, tab.Tag as ChatMessageControl);
            tbcMessage.Items.Remove(tab);
        }

        private ChatWindow? GetChatWindow(MCChat mccChat, bool createNew)
        {
            if (mChatWindows.TryGetValue(mccChat, out var chatWindow) is true)
            {
                return chatWindow;
            }

            return null;
        }

        private ChatWindow CreateChatWindow(MCChat mccChat, ChatMessageControl? cc)
        {
            ChatWindow? chatWindows = null;

            chatWindows = new ChatWindow(mccChat, cc)
            {
                DataContext = mccChat
            };

            // Dispatcher.Invoke runs the registration on the main window's thread and waits for it
            // before the visibility handler is attached.
            Application.Current.MainWindow.Dispatcher.Invoke(() =>
            {
                MultiWindowControl.SetChildWindow(this, chatWindows);
            });

            // Subscribing before Show means a visibility change raised while showing is already
            // handled.
            chatWindows.IsShowChanged += ChatWindow_IsShowChanged;
            chatWindows.Show();
            return chatWindows;
        }

        public void ActivateWin(ChatWindow win)
        {
            if (win.WindowState == WindowState.Minimized)
            {
                win.WindowState = WindowState.Normal;
            }
            win.Activate();
        }
        private TabItem? GetChatTabItem(MCChat mccChat)
        {
            // A tab matches when its chat has the argument's group id or the current Chat's group
            // id, and the first match wins; with Chat in group A, a lookup for group B can still
            // return an A tab that comes first.
            TabItem? ts = tbcMessage.Items.OfType<TabItem>().FirstOrDefault((o) => (o.DataContext as MCChat)?.Group.Id == mccChat.Group.Id || (o.DataContext as MCChat)?.Group.Id == Chat?.Group.Id);


            return ts;
        }

        /// <summary>
        /// 会话的界面，没有时新建
        /// </summary>
        private ChatMessageControl GetOrCreateChatMessageControl(MCChat mccChat)
        {
            if (!mChatControls.TryGetValue(mccChat, out var cc))
            {
                cc = new ChatMessageControl(mccChat);
                mChatControls[mccChat] = cc;
            }
            return cc;
        }

        /// <summary>
        /// 在标签页中显示会话的界面（cc 为空时用会话已有的或新建的）并选中
        /// </summary>
        public void AddChatTabItem(MCChat mccChat, ChatMessageControl? cc)
        {
            // A passed control replaces the cached one; null falls back to the cached control or a
            // new one.
            cc ??= GetOrCreateChatMessageControl(mccChat);
            mChatControls[mccChat] = cc;
            if (!mChatToTabItem.TryGetValue(mccChat, out var tab))
            {
                // Header, DataContext, Tag and Content are set only when the tab is first created;
                // later calls with another control update mChatControls but leave the tab's
                // content as it was.
                tab = CreateChatTabItem(mccChat);
                tab.Header = mccChat.Name;
                tab.DataContext = mccChat;
                tab.Tag = cc;
                tab.Content = cc;
                mChatToTabItem[mccChat] = tab;
            }
            // A tab removed by SwitchPopup is still in mChatToTabItem and is added back here.
            if (!tbcMessage.Items.Contains(tab))
            {
                tbcMessage.Items.Add(tab);
            }
            tbcMessage.SelectedItem = tab;
        }

        private TabItem CreateChatTabItem(MCChat mccChat)
        {
            var newTab = new TabItem();
            return newTab;
        }
        public ChatMessageTabControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 弹出的会话窗口显示时记下，关闭（隐藏）后移除
        /// </summary>
        private void ChatWindow_IsShowChanged(object? sender, System.EventArgs e)
        {
            // Windows without a chat are not tracked; a shown window adds or replaces the entry
            // and a hidden one removes it.
            if (sender is ChatWindow chatWindow && chatWindow.MChat != null)
            {
                if (chatWindow.IsVisible)
                {
                    mChatWindows[chatWindow.MChat] = chatWindow;
                }
                else
                {
                    mChatWindows.Remove(chatWindow.MChat);
                }
            }
        }

        private void TbcMessage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
