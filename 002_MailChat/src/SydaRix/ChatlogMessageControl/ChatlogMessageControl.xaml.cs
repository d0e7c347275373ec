/*
 * Shows one chat-log message as a user control. It holds the message object and a flag that marks
 * whether the current user sent it, and both properties use plain backing fields whose setters
 * raise no change notification.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MailChatControl;

namespace SydaRix
{
    public partial class ChatlogMessageControl : UserControlMC
    {
        #region 字段
        public MailChatControl.MCMessageChatLog Message
        {
            get
            {
                return mMessage;
            }
            set
            {
                mMessage = value;
            }
        }
        private MailChatControl.MCMessageChatLog mMessage;

        public bool FromOneself
        {
            get
            {
                return this.mFromOneself;
            }
            set
            {
                this.mFromOneself = value;
            }
        }
        private bool mFromOneself;

        #endregion

        public ChatlogMessageControl()
        {
            // Called before InitializeComponent, in the same order the chat-log window's
            // constructor uses.
            Initializedt("ChatlogMessageControl/Assembly");

            InitializeComponent(); 
        }

        public void Control_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
