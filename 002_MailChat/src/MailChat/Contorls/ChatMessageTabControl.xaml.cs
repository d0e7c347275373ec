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
        public Dictionary<MCChat, ChatMessageControl> mChatControls = new();
        public Dictionary<MCChat, TabItem> mChatToTabItem = new();
        public Dictionary<MCChat, ChatWindow> mChatWindows = new();
        public static readonly DependencyProperty ChatProperty = DependencyProperty.Register("Chat", typeof(MCChat), typeof(ChatMessageTabControl), new PropertyMetadata(OnChatChanged));
        public MCChat? Chat
        {
            get { return (MCChat)GetValue(ChatProperty); }
            set { SetValue(ChatProperty, value); }
        }

        private static void OnChatChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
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
            }
            var tab = mChatToTabItem[mccChat];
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

            Application.Current.MainWindow.Dispatcher.Invoke(() =>
            {
                MultiWindowControl.SetChildWindow(this, chatWindows);
            });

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
            TabItem? ts = tbcMessage.Items.OfType<TabItem>().FirstOrDefault((o) => (o.DataContext as MCChat)?.Group.Id == mccChat.Group.Id || (o.DataContext as MCChat)?.Group.Id == Chat?.Group.Id);


            return ts;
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

        private void TbcMessage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
