using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 一个会话的界面：会话的消息（MessageControl）与发送框（cSendMessage）
    /// </summary>
    public partial class ChatMessageControl : UserControlMC
    {
        private MCChat mChat;

        public ChatMessageControl(MCChat mccChat)
        {
            InitializeComponent();
            DataContext = mccChat;
        }

        /// <summary>
        /// 会话的输入框
        /// </summary>
        public RichTextBox tbxMessage
        {
            get { return cSendMessage.rtbTextBox; }
        }

        /// <summary>
        /// 会话的发送框（同 cSendMessage）
        /// </summary>
        public SendMessageControl ShowControl
        {
            get { return cSendMessage; }
        }

        protected override void RemoveOldDataContext(object objOld)
        {
            if (objOld is MCChat mccOld)
            {
                mccOld.PropertyChanged -= Chat_PropertyChanged;
            }
        }

        protected override void SetNewDataContext()
        {
            mChat = DataContext as MCChat;
            if (mChat != null)
            {
                mChat.PropertyChanged += Chat_PropertyChanged;
                mChat.Editor = cSendMessage;
            }
        }

        /// <summary>
        /// 显示会话的消息，滚到最新
        /// </summary>
        protected override void RefreshDataContext()
        {
            if (mChat != null)
            {
                lock (mChat.Messages.Lock)
                {
                    icMessages.ItemsSource = mChat.Messages.ToList();
                }
                svMessages.ScrollToEnd();
            }
        }

        private void Chat_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Messages")
            {
                Dispatcher.BeginInvoke(new Action(RefreshDataContext));
            }
        }
    }
}
