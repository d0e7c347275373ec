using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Windows;
using MailChat;
using Tools;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MailChatControl
{
    public class MCMessage : MCMqttMessage
    {
        private string mQuoteMessageId;
        private Dictionary<string, string> mAt;
        private MCMessageType mMessageType = MCMessageType.None;
        private string mFrom;
        private MCContactType mToType = MCContactType.None;
        private string mTo;
        public int mIsRepeal;
        private string mRepealFrom;
        public int mIsReceive;
        private bool mIsHide;
        private long mBlock;
        private bool mEmployeeQuitted;
        private MCChat mChat;
        private MCMail mFromMail;
        private int mFromMyMail;
        private int mFromOneself;
        private bool mOtherClientToMe;
        private bool mIsShowTime;
        private string mShowTime;
        private MCMessageShowState mShowState = MCMessageShowState.None;
        private string mShowStateText;
        public static string mRepealAbstract = string.Empty;
        private string mRepealText;
        private bool mSaveDatabase;

        public string QuoteMessageId
        {
            get
            {
                return this.mQuoteMessageId;
            }
            set
            {
                this.mQuoteMessageId = value;
            }
        }
        public Dictionary<string, string> At
        {
            get
            {
                return this.mAt;
            }
            set
            {
                this.mAt = value;
            }
        }
        public bool IsAtMe
        {
            get
            {
                if (this.At == null)
                {
                    return false;
                }
                return this.At.ContainsKey(MCAccount.GetDefaultAccountId());
            }
        }
        public MCMessageType MessageType
        {
            get { return this.mMessageType; }
            set { this.mMessageType = value; }
        }
        public string From
        {
            get
            {
                return this.mFrom;
            }
            set
            {
                this.mFrom = value;
            }
        }
        public MCContactType ToType
        {
            get
            {
                return this.mToType;
            }
            set
            {
                if (this.mToType == value)
                {
                    return;
                }
                this.mToType = value;
                this.OnPropertyChanged("ToType");
            }
        }
        public string To
        {
            get
            {
                return this.mTo;
            }
            set
            {
                if (this.mTo == value)
                {
                    return;
                }
                this.mTo = value;
                this.OnPropertyChanged("To");
            }
        }
        public bool IsRepeal
        {
            get
            {
                return MCConvert.IntToBool(this.mIsRepeal);
            }
            set
            {
                this.mIsRepeal = MCConvert.BoolToInt(value);
            }
        }
        public string RepealFrom
        {
            get
            {
                return this.mRepealFrom;
            }
            set
            {
                this.mRepealFrom = value;
            }
        }
        public bool IsReceive
        {
            get
            {
                return MCConvert.IntToBool(this.mIsReceive);
            }
            set
            {
                this.mIsReceive = MCConvert.BoolToInt(value);
            }
        }
        public bool IsHide
        {
            get
            {
                return this.mIsHide;
            }
            set
            {
                if (this.mIsHide == value)
                {
                    return;
                }
                this.mIsHide = value;
                this.RefreshJsonMessage();
                this.OnPropertyChanged("IsHide");
            }
        }
        public bool IsChanged
        {
            get
            {
                return false;
            }
        }
        public long Block
        {
            get
            {
                return this.mBlock;
            }
            set
            {
                this.mBlock = value;
            }
        }
        public bool EmployeeQuitted
        {
            get
            {
                return this.mEmployeeQuitted;
            }
            set
            {
                this.mEmployeeQuitted = value;
            }
        }
        public MCChat Chat
        {
            get { return this.mChat; }
            set { this.mChat = value; }
        }
        public bool IsGroupChat
        {
            get
            {
                return this.Chat == null ? false : this.Chat.IsGroupChat;
            }
        }
        public MCMail FromMail
        {
            get
            {
                return this.mFromMail;
            }
            set
            {
                this.mFromMail = value;
            }
        }
        public bool FromMyMail
        {
            get
            {
                return MCConvert.IntToBool(this.mFromMyMail);
            }
        }
        public bool FromOneself
        {
            get
            {
                return MCConvert.IntToBool(this.mFromOneself);
            }
            set
            {
                this.mFromOneself = MCConvert.BoolToInt(value);
            }
        }
        public bool OtherClientToMe
        {
            get
            {
                return this.mOtherClientToMe;
            }
            set
            {
                this.mOtherClientToMe = value;
            }
        }
        public bool IsShowTime
        {
            get
            {
                return this.mIsShowTime;
            }
            set
            {
                this.mIsShowTime = value;
                this.OnPropertyChanged("IsShowTime");
            }
        }
        public string ShowTime
        {
            get
            {
                return this.mShowTime;
            }
        }
        public MCMessageShowState ShowState
        {
            get
            {
                return this.mShowState;
            }
            set
            {
                this.mShowState = value;
            }
        }
        public string ShowStateText
        {
            get
            {
                return this.mShowStateText;
            }
            set
            {
                this.mShowStateText = value;
            }
        }

        public bool CanRepeal
        {
            get
            {
                return this.Auto == false && this.Type == MCMqttMessageType.Publish && (DateTime.Now - this.Time.GetMicroSecond()).TotalMinutes <= 3.0;
            }
        }

        public static string RepealAbstract
        {
            get
            {
                string strAccountId = MCAccount.GetDefaultAccountId();
                MCEmployee mceSender = MCEmployee.FromId(strAccountId);
                return mceSender.Name + " 撤回了一条消息";
            }
        }
        public string RepealText
        {
            get
            {
                string strText = string.Empty;
                if (this.IsRepeal)
                {
                    if (this.RepealFrom == MCAccount.GetDefaultAccountId())
                    {
                        strText = "你撤回了一条消息";
                    }
                    else
                    {
                        strText = MCEmployee.FromId(this.From).Name + " 撤回了一条消息";
                    }
                }
                return strText;
            }
        }
        public bool SaveDatabase
        {
            get
            {
                return this.mSaveDatabase;
            }
            set
            {
                this.mSaveDatabase = value;
            }
        }

        public bool CanShow
        {
            get
            {
                return true;
            }
        }
        public bool CanTransmit
        {
            get
            {
                return !this.IsRepeal && this.Type != MCMqttMessageType.Subscribe;
            }
        }
        public bool CanCopy
        {
            get
            {
                return this.MessageType == MCMessageType.ChatText && !this.IsRepeal;
            }
        }
        public bool CanDelete
        {
            get
            {
                return true;
            }
        }
        public bool CanDiscernToText
        {
            get
            {
                if (this.IsRepeal)
                {
                    return false;
                }
                switch (this.MessageType)
                {
                    case MCMessageType.ChatText:
                        return false;
                    case MCMessageType.ChatImage:
                        return MCEntity.Photo.HasText((MCMessageFile)this);
                    case MCMessageType.ChatEmoji:
                        return false;
                    case MCMessageType.ChatFile:
                        return MCEntity.Photo.IsPicture((MCMessageFile)this) ?
                            MCEntity.Photo.HasText((MCMessageFile)this) : false;
                    case MCMessageType.ChatCommand:
                        return ((MCMessageCommand)this).TextDiscernAndCameraDiscern;
                    case MCMessageType.ChatVoice:
                        return true;
                    case MCMessageType.ChatVFS:
                        return false;
                    case MCMessageType.ChatApply:
                        return false;
                    case MCMessageType.ChatNotice:
                        return false;
                    default:
                        return false;
                }
            }
        }
        public bool CanSearch
        {
            get
            {
                if (this.IsRepeal)
                {
                    return false;
                }
                switch (this.MessageType)
                {
                    case MCMessageType.ChatText:
                        return false;
                    case MCMessageType.ChatImage:
                        return MCEntity.Photo.HasText((MCMessageFile)this);
                    case MCMessageType.ChatEmoji:
                        break;
                    case MCMessageType.ChatFile:
                        return MCEntity.Photo.IsPicture((MCMessageFile)this) ?
                            MCEntity.Photo.HasText((MCMessageFile)this) : false;
                    case MCMessageType.ChatCommand:
                        return ((MCMessageCommand)this).TextDiscernAndCameraDiscern;
                    case MCMessageType.ChatVoice:
                        break;
                    case MCMessageType.ChatVFS:
                        break;
                    case MCMessageType.ChatApply:
                        break;
                    case MCMessageType.ChatNotice:
                        break;
                    default:
                        break;
                }
                return false;
            }
        }
        public bool CanImageSaveAs
        {
            get
            {
                if (this.IsRepeal)
                {
                    return false;
                }
                switch (this.MessageType)
                {
                    case MCMessageType.ChatText:
                        break;
                    case MCMessageType.ChatImage:
                        return true;
                    case MCMessageType.ChatEmoji:
                        return true;
                    case MCMessageType.ChatFile:
                        return MCEntity.Photo.IsPicture((MCMessageFile)this);
                    case MCMessageType.ChatCommand:
                        break;
                    case MCMessageType.ChatVoice:
                        break;
                    case MCMessageType.ChatVFS:
                        break;
                    case MCMessageType.ChatApply:
                        break;
                    case MCMessageType.ChatNotice:
                        break;
                    default:
                        break;
                }
                return false;
            }
        }
        public bool CanImageToQRCode
        {
            get
            {
                if (this.IsRepeal)
                {
                    return false;
                }
                switch (this.MessageType)
                {
                    case MCMessageType.ChatText:
                        break;
                    case MCMessageType.ChatImage:
                        return true;
                    case MCMessageType.ChatEmoji:
                        break;
                    case MCMessageType.ChatFile:
                        return MCEntity.Photo.IsPicture((MCMessageFile)this);
                    case MCMessageType.ChatCommand:
                        break;
                    case MCMessageType.ChatVoice:
                        break;
                    case MCMessageType.ChatVFS:
                        break;
                    case MCMessageType.ChatApply:
                        break;
                    case MCMessageType.ChatNotice:
                        break;
                    default:
                        break;
                }
                return false;
            }
        }
        public bool CanCmdRepeal
        {
            get
            {
                if (this.IsRepeal)
                {
                    return false;
                }
                if (this.FromOneself)
                {
                    return true;
                }
                if (MCSetting.localUser.ProjectManageLevel > MCProjectManageLevel.None)
                {
                    return true;
                }
                return false;
            }
        }
        public bool CanLogTransmit
        {
            get
            {
                return this.MessageType == MCMessageType.ChatCommand && ((MCMessageCommand)this).IsLog;
            }
        }
        public bool CanLogCopy
        {
            get
            {
                return this.MessageType == MCMessageType.ChatCommand && ((MCMessageCommand)this).IsLog;
            }
        }
        public bool CanLogSearch
        {
            get
            {
                return this.MessageType == MCMessageType.ChatCommand && ((MCMessageCommand)this).IsLog;
            }
        }

        public MCMessage()
        {
            this.StateChanged += this.MCMessage_StateChanged;
        }
        public MCMessage(MCMqttMessage msg)
            : base(msg)
        {
            this.Type = msg.Type;
            this.StateChanged += this.MCMessage_StateChanged;
        }
        public MCMessage(MCMessage msg)
            : base(msg)
        {
            this.QuoteMessageId = msg.QuoteMessageId;
            this.At = msg.At;
            this.MessageType = msg.MessageType;
            this.From = msg.From;
            this.ToType = msg.ToType;
            this.To = msg.To;
            this.mIsRepeal = msg.mIsRepeal;
            this.mRepealFrom = msg.mRepealFrom;
            this.mIsReceive = msg.mIsReceive;
            this.mIsHide = msg.mIsHide;
            this.mBlock = msg.mBlock;
            this.mEmployeeQuitted = msg.mEmployeeQuitted;
            this.Chat = msg.Chat;
            this.mFromMail = msg.mFromMail;
            this.mFromMyMail = msg.mFromMyMail;
            this.mFromOneself = msg.mFromOneself;
            this.mOtherClientToMe = msg.OtherClientToMe;
            this.mShowState = msg.ShowState;
            this.mShowStateText = msg.ShowStateText;

            this.StateChanged += this.MCMessage_StateChanged;
        }

        public virtual void Retry()
        {
        }

        public void RefreshShowTime()
        {
            this.mIsShowTime = this.State == MCMqttMessageState.Timeout ||
                this.State == MCMqttMessageState.Failed ||
                this.State == MCMqttMessageState.None;
            this.mShowTime = this.Time.GetMicroSecond().ToLocalDateTime().ToString("yy/MM/dd HH:mm:ss.fff");
            this.OnPropertyChanged("ShowTime");
            this.OnPropertyChanged("IsShowTime");
        }

        private void MCMessage_StateChanged(object sender, EventArgs e)
        {
            this.RefreshShowTime();
        }

        public static void ThreadRefreshDatabase(MCMessage mcmMessage)
        {
            if (!mcmMessage.SaveDatabase)
            {
                return;
            }
            MCDatabase.RefreshMessage(mcmMessage);
        }

        public static MCMessage FromId(string strId)
        {
            return (MCMessage)MCMqttMessage.mAllMessage[strId];
        }

        public string ToAbstract()
        {
            switch (this.MessageType)
            {
                case MCMessageType.ChatText:
                    return MailChat.Sokit.EmojiMap.Utf16ToHtml((MCMessageText)this);
                case MCMessageType.ChatImage:
                    return "[图片]";
                case MCMessageType.ChatEmoji:
                    return MessageWPF.MessageWPFControl.mPresentationBackend.EmojiSources.Where(
                        film => film.ToString() == ((MCMessageEmoji)this).Emoji).First().Alt;
                case MCMessageType.ChatFile:
                    return "[文件]";
                case MCMessageType.ChatCommand:
                    return ((MCMessageCommand)this).Text;
                case MCMessageType.ChatVoice:
                    return "[语音]";
                case MCMessageType.ChatVFS:
                    return "[视频]";
                case MCMessageType.ChatApply:
                    return "[好友认证]";
                case MCMessageType.ChatNotice:
                    return "[通知]";
                default:
                    return "[未知]";
            }
        }

        public override string ToString()
        {
            return this.StringMessage ?? string.Empty;
        }

        public override void RefreshJsonMessage()
        {
        }

        public override void RefreshJsonMessage(JObject joChild)
        {
        }
        protected override void Dispose(bool disposing)
        {
            if (this.IsDisposed)
            {
                return;
            }

            this.At = null;
            this.Chat = null;
            this.FromMail = null;

            base.Dispose(disposing);
        }
    }
}
