using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 独立的聊天窗口：标题为会话名，会话的消息界面放在 ccChat 中
    /// </summary>
    public partial class ChatWindow : WindowMC
    {
        private MCChat mChat;
        private List<MCChat> mChats = new List<MCChat>();

        /// <summary>
        /// 窗口显示或隐藏
        /// </summary>
        public event EventHandler IsShowChanged;

        private ChatWindow()
        {
            InitializeComponent();
            IsVisibleChanged += (sender, e) => IsShowChanged?.Invoke(this, EventArgs.Empty);
            //关闭时放开会话的界面：ChatMessageTabControl 再打开会话时把它放进新的窗口
            Closed += (sender, e) => ttcMessage.tbcMessage.Items.OfType<TabItem>().ToList().ForEach(tab => tab.Content = null);
        }

        /// <summary>
        /// 打开这些会话的窗口，显示第一个
        /// </summary>
        public ChatWindow(IEnumerable<MCChat> listChats) : this()
        {
            mChats = listChats.Where(c => c != null).ToList();
            SetChat(mChats.FirstOrDefault());
        }

        /// <summary>
        /// 打开会话的窗口，会话的界面 ccControl 放在 ttcMessage 中（ChatMessageTabControl 弹出的会话）
        /// </summary>
        public ChatWindow(MCChat mccChat, ChatMessageControl ccControl) : this()
        {
            ttcMessage.AddChatTabItem(mccChat, ccControl);
            SetChat(mccChat);
        }

        /// <summary>
        /// 打开这些地址的会话的窗口
        /// </summary>
        public ChatWindow(params MCInstantMessageCollection[] arInfos) : this(arInfos.Select(i => i.Chat))
        {
        }

        /// <summary>
        /// 显示的会话
        /// </summary>
        public MCChat Chat
        {
            get { return mChat; }
        }

        /// <summary>
        /// 显示的会话（同 Chat）
        /// </summary>
        public MCChat MChat
        {
            get { return mChat; }
        }

        /// <summary>
        /// 是否显示沟通（MailChat）会话
        /// </summary>
        public bool IsMC
        {
            get { return mChat != null; }
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string ChatTitleText
        {
            get { return tbChatTitle.Text; }
            set
            {
                tbChatTitle.Text = value;
                Title = value;
            }
        }

        /// <summary>
        /// 显示会话
        /// </summary>
        public void SetChat(MCChat mccChat)
        {
            mChat = mccChat;
            if (mccChat != null && !mChats.Contains(mccChat))
            {
                mChats.Add(mccChat);
            }
            DataContext = mccChat;
            if (mccChat != null)
            {
                ttcMessage.AddChatTabItem(mccChat, null);
            }
            ChatTitleText = mccChat == null ? "" : mccChat.Name;
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
