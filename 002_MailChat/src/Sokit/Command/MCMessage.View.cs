using System;

namespace MailChatControl
{
    /// <summary>
    /// 消息在聊天界面中的显示（MessageControl、ComplexMessageControl、MessageMenu、RichTextMessageLog）
    /// </summary>
    public partial class MCMessage
    {
        /// <summary>
        /// 界面按其显示的消息类型（MessageType 的值）
        /// </summary>
        public static class MessageTypeEnum
        {
            public const MCMessageType Plain = MCMessageType.ChatText;
            public const MCMessageType Rich = MCMessageType.ChatEmoji;
            public const MCMessageType Picture = MCMessageType.ChatImage;
            public const MCMessageType Link = MCMessageType.ChatLink;
            public const MCMessageType System = MCMessageType.HINT;
            public const MCMessageType PeopleEnter = MCMessageType.GROUP;
            public const MCMessageType SendCheck = MCMessageType.ChatApply;
        }

        public enum MessageStatusEnum
        {
            Sent,
            Delete
        }

        private MessageStatusEnum mMessageStatus;
        /// <summary>
        /// 消息状态：撤回的为 Delete
        /// </summary>
        public MessageStatusEnum MessageStatus
        {
            get { return IsRepeal ? MessageStatusEnum.Delete : mMessageStatus; }
            set
            {
                if (mMessageStatus != value)
                {
                    mMessageStatus = value;
                    OnPropertyChanged("MessageStatus");
                }
            }
        }

        /// <summary>
        /// 不是聊天内容的消息：提示、通知、群事件与撤回
        /// </summary>
        public bool IsFakeMessage
        {
            get { return IsRepeal || MessageType == MCMessageType.HINT || MessageType == MCMessageType.NOTICE || MessageType == MCMessageType.GROUP || MessageType == MCMessageType.REPEAL; }
        }

        /// <summary>
        /// 发送人
        /// </summary>
        public MCContact Sender
        {
            get
            {
                MCMail mcmFrom = From == null ? null : MCMail.CreatMCMail(From);
                return new MCContact { Mail = mcmFrom, Title = Name, OwnerMailSpace = Chat };
            }
        }

        /// <summary>
        /// 引用的消息
        /// </summary>
        public MCMessage Refer
        {
            get { return string.IsNullOrEmpty(QuoteMessageId) ? null : FromId(QuoteMessageId); }
        }

        /// <summary>
        /// 引用的消息在会话界面中的位置，不在会话已载入的消息中时为 -1
        /// </summary>
        public int CurrentIndexInEditor
        {
            get { return Chat == null ? -1 : Chat.Messages.IndexOf(this); }
        }

        private bool mIsReadMode;
        /// <summary>
        /// 已读（自己的消息点了提示图标后）
        /// </summary>
        public bool IsReadMode
        {
            get { return mIsReadMode; }
            set { mIsReadMode = value; OnPropertyChanged("IsReadMode"); }
        }

        /// <summary>
        /// 要确认的消息：@ 了我的
        /// </summary>
        public bool IsConfirmMessage
        {
            get { return IsAtMe; }
        }

        /// <summary>
        /// 消息的文字：文字消息为其文字
        /// </summary>
        public string MessageDataText
        {
            get { return (this as MCMessageText)?.Text ?? Content; }
        }

        public MCMessage DataText
        {
            get { return this; }
        }

        /// <summary>
        /// 消息中是否有 @
        /// </summary>
        public bool GetAt()
        {
            return At != null && At.Count > 0;
        }

        public string MessageText
        {
            get { return MessageDataText; }
        }

        public string MessageID
        {
            get { return MessageId; }
        }

        /// <summary>
        /// 本地行号（同 BlockId）
        /// </summary>
        public long ID
        {
            get { return BlockId; }
        }

        /// <summary>
        /// 会话（消息所属的会话空间）
        /// </summary>
        public MCChat OwnerSession
        {
            get { return Chat; }
        }

        public MCChat OwnerMailSpace
        {
            get { return Chat; }
        }

        /// <summary>
        /// 会话的发送框
        /// </summary>
        public IMessageEditor OwnerEditor
        {
            get { return Chat?.Editor; }
        }

        private bool mIsSelected;
        public bool IsSelected
        {
            get { return mIsSelected; }
            set { mIsSelected = value; OnPropertyChanged("IsSelected"); }
        }

        private bool mSelected;
        /// <summary>
        /// 记录中选中（多选时）
        /// </summary>
        public bool Selected
        {
            get { return mSelected; }
            set { mSelected = value; OnPropertyChanged("Selected"); }
        }

        public bool SelectModel { get; set; }

        private MCChatMessageLog mMessageLog;
        /// <summary>
        /// 显示消息的会话记录
        /// </summary>
        public MCChatMessageLog MessageLog
        {
            get { return mMessageLog; }
            set { mMessageLog = value; OnPropertyChanged("MessageLog"); }
        }

        /// <summary>
        /// 收发日期：yyyy-MM-dd HH:mm
        /// </summary>
        public string ReceiveDate
        {
            get { return DateTimeOffset.FromUnixTimeMilliseconds(CreateTime).LocalDateTime.ToString("yyyy-MM-dd HH:mm"); }
        }

        public bool IsRepealMessage
        {
            get { return IsRepeal; }
        }

        public bool IsFileMessage
        {
            get { return MessageType == MCMessageType.ChatFile; }
        }

        public bool IsTextMessage
        {
            get { return MessageType == MCMessageType.ChatText; }
        }

        /// <summary>
        /// 消息的媒体：图片消息为其图片
        /// </summary>
        public object FromDock
        {
            get { return (this as MCMessageImage)?.Image; }
        }
    }
}
