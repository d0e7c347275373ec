/*
 * Holds one chat message on top of the MQTT message base: sender, receiver, chat, recall state,
 * display flags and the fields of the server JSON and the local message table. A message is filled
 * in one of three ways: InitialPublish for outgoing messages (new id, the logged-in account as
 * sender, current time), Analysis from a pushed or fetched JObject, or InitialDataRow from a local
 * table row; each stores mTime in milliseconds and Time as mTime × 1000, and resolves Chat through
 * MCChatLocalMgr. GetJsonMessage rebuilds the wire JSON from the properties, and
 * RefreshJsonMessage stores it back, so property edits reach JsonMessage only after a refresh. The
 * Can* properties choose the context actions by casting to subclasses per MessageType, and the
 * Pool* helpers run upload, voice conversion, download and publish on the thread pool.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using System.Windows;
using MailChat;
using Tools;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MailChatControl
{
    public partial class MCMessage : MCMqttMessage
    {
        private string mQuoteMessageId;
        /// <summary>
        /// Keys are account ids; IsAtMe looks up the logged-in account among them. Analysis fills
        /// this from the JSON "at" object and GetJsonMessage writes it back.
        /// </summary>
        private Dictionary<string, string> mAt;
        private MCMessageType mMessageType = MCMessageType.None;
        /// <summary>
        /// Sender account id. Analysis and InitialDataRow assign it directly, and it is compared
        /// case-insensitively with the logged-in account to derive IsSelf and ServerId.
        /// </summary>
        public string mFrom;
        private MCContactType mToType = MCContactType.None;
        private string mTo;
        /// <summary>
        /// Stored as an int and converted through MCConvert by IsRepeal; InitialDataRow copies the
        /// raw IsRepeal column value here.
        /// </summary>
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
        /// <summary>
        /// False when there is no at map; otherwise true only if the logged-in account id is one of
        /// its keys, so a message that @-mentions only other people returns false.
        /// </summary>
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
        /// <summary>
        /// Raises the change notification only when the value actually differs.
        /// </summary>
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
        /// <summary>
        /// A real change first rebuilds JsonMessage from the current properties and then notifies;
        /// setting the same value does neither.
        /// </summary>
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
        /// <summary>
        /// False whenever Chat could not be resolved, regardless of McType.
        /// </summary>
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
        /// <summary>
        /// Unlike ToType, this setter notifies even when the value is unchanged.
        /// </summary>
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

        /// <summary>
        /// Only manual (non-Auto) published messages qualify, and only within three minutes of
        /// Time, which holds microseconds (mTime × 1000) and is compared with local DateTime.Now. A
        /// message sent 2.5 minutes ago gives TotalMinutes 2.5 → true; at 3.5 minutes → false.
        /// </summary>
        public bool CanRepeal
        {
            get
            {
                return this.Auto == false && this.Type == MCMqttMessageType.Publish && (DateTime.Now - this.Time.GetMicroSecond()).TotalMinutes <= 3.0;
            }
        }

        /// <summary>
        /// Builds the notice from the logged-in account's mail name each time it is read, e.g. name
        /// + " 撤回了一条消息".
        /// </summary>
        public static string RepealAbstract
        {
            get
            {
                string strAccountId = MCAccount.GetDefaultAccountId();
                MCMail mceSender = MCMail.CreatMCMail(strAccountId);
                return mceSender.Name + " 撤回了一条消息";
            }
        }
        /// <summary>
        /// Empty for a message that is not recalled. RepealFrom is compared with the logged-in
        /// account exactly (case-sensitive, unlike IsSelf); on a match the first-person text is
        /// used, otherwise the name looked up for From is prefixed.
        /// </summary>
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
                        strText = MCMail.CreatMCMail(this.From).Name + " 撤回了一条消息";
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
        /// <summary>
        /// A recalled message is never forwardable, nor is any message whose Type is Subscribe;
        /// since InitialDataRow sets Subscribe for received rows, only own messages loaded from the
        /// table pass.
        /// </summary>
        public bool CanTransmit
        {
            get
            {
                return !this.IsRepeal && this.Type != MCMqttMessageType.Subscribe;
            }
        }
        /// <summary>
        /// Only plain text messages that have not been recalled can be copied.
        /// </summary>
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
        /// <summary>
        /// The casts rely on the runtime subclass matching MessageType: ChatImage and ChatFile must
        /// be MCMessageFile and ChatCommand must be MCMessageCommand, otherwise
        /// InvalidCastException. A file qualifies only when it is a picture that has text; a voice
        /// message always qualifies.
        /// </summary>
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
        /// <summary>
        /// Same rules as CanDiscernToText except that voice messages fall through to false here.
        /// </summary>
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
        /// <summary>
        /// Images and emojis can always be saved; a file only when it is a picture. A recalled
        /// message never can.
        /// </summary>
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
        /// <summary>
        /// Like CanImageSaveAs but emojis are excluded.
        /// </summary>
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
        /// <summary>
        /// Allowed for the sender's own message or for any message when the local user's
        /// ProjectManageLevel is above None. There is no time or Type check here, unlike CanRepeal.
        /// </summary>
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
        /// <summary>
        /// This and the two properties below use the same test: only command messages flagged
        /// IsLog.
        /// </summary>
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

        #region 消息的Json字段与本地消息表的列
        /// <summary>
        /// Json消息（MQTT推送、服务器记录）的字段
        /// </summary>
        public const string FIELD_ID = "id";
        public const string FIELD_TYPE = "type";
        /// <summary>
        /// GetJsonMessage writes the enum name under "type" and its integer value under "msg_type";
        /// Analysis(JObject) reads only "type".
        /// </summary>
        public const string FIELD_MSG_TYPE = "msg_type";
        public const string FIELD_FROM = "from";
        public const string FIELD_TO = "to";
        /// <summary>
        /// 1 means group chat; any other value, or a missing field, is read as a private chat.
        /// </summary>
        public const string FIELD_CHAT_TYPE = "chat_type";
        /// <summary>
        /// Milliseconds; the Time property holds this value × 1000.
        /// </summary>
        public const string FIELD_TIME = "time";
        /// <summary>
        /// Read as bool?, so an absent or null field means not recalled.
        /// </summary>
        public const string FIELD_RECALL = "recall";
        public const string FIELD_RETRY = "retry";
        /// <summary>
        /// GetJsonMessage guarantees this field is a JSON object.
        /// </summary>
        public const string FIELD_DATA = "data";
        public const string FIELD_AT = "at";
        /// <summary>
        /// 按名取值的消息字段（Util.GetListFieldValue、MCUtil.GetChatFromMessage）
        /// </summary>
        public const string FIELD_MESSAGE_ID = "mMessageId";
        public const string FIELD_CHAT_ID = "mChatId";
        /// <summary>
        /// 本地消息表（MCDatabase）的列
        /// </summary>
        public const string TABLE_FIELD_ID = "_id";
        public const string TABLE_FIELD_MESSAGE_ID = "MessageId";
        public const string TABLE_FIELD_CHAT_ID = "ChatId";
        public const string TABLE_FIELD_MESSAGE_TYPE = "MessageType";
        public const string TABLE_FIELD_FROM = "FromMail";
        public const string TABLE_FIELD_TO = "ToMail";
        public const string TABLE_FIELD_CHAT_TYPE = "ChatType";
        public const string TABLE_FIELD_TIME = "Time";
        /// <summary>
        /// 1 means sent by the logged-in account; InitialDataRow treats every other value as
        /// received.
        /// </summary>
        public const string TABLE_FIELD_DIRECTION = "Direction";
        public const string TABLE_FIELD_SERVER_BLOCK_ID = "ServerBlockId";
        public const string TABLE_FIELD_REPEAL = "IsRepeal";
        public const string TABLE_FIELD_REPEAL_FROM = "RepealFrom";
        public const string TABLE_FIELD_FAILURE = "Failure";
        /// <summary>
        /// "Text" holds mMessage (hint or notice text), while "Message" holds the raw byte content
        /// that InitialDataRow decodes to StringMessage and JsonMessage.
        /// </summary>
        public const string TABLE_FIELD_MESSAGE = "Text";
        public const string TABLE_FIELD_CONTENT = "Message";
        /// <summary>
        /// 一次从服务器取的消息数
        /// </summary>
        public const int MESSAGE_SIZE_LIMIT_COUNT = 50;
        /// <summary>
        /// 本地最早的块与服务器最新的块相差超过此数时，再从服务器取之间的消息
        /// </summary>
        public const long BLOCK_STEP = 1;
        #endregion

        #region 服务器消息的属性
        public string mMessageId;
        public string mChatId;
        /// <summary>
        /// Set from the table row or by getServerMessage for server-pushed messages.
        /// </summary>
        public long mServerBlockId;
        /// <summary>
        /// 消息时间（服务器时间，毫秒）
        /// </summary>
        public long mTime;
        /// <summary>
        /// 方向：0 收到，1 发出
        /// </summary>
        public int mDirection;
        /// <summary>
        /// 消息内容文本（提示、公告、被撤回的消息id等）
        /// </summary>
        public string mMessage;
        public int mIsRetry;
        public long mFailure;
        public bool mIsDontAutoDownload;
        private long mBlockId;
        /// <summary>
        /// Defaults to UNIT, the private chat type; only GroupMessage is treated as a group
        /// elsewhere in this class.
        /// </summary>
        private MCMessageType mMcType = MCMessageType.UNIT;
        /// <summary>
        /// InitialPublish sets it to the same millisecond value as mTime.
        /// </summary>
        private long mCreateTime;
        private bool mUploadIng;
        /// <summary>
        /// An explicit name set here takes precedence over the one looked up from From.
        /// </summary>
        private string mName;

        /// <summary>
        /// The setter also updates the base Id; code that assigns mMessageId directly, as the copy
        /// constructor does, leaves Id to the base.
        /// </summary>
        public string MessageId
        {
            get { return this.mMessageId; }
            set { this.mMessageId = value; this.Id = value; }
        }
        /// <summary>
        /// 消息所属会话的id：群聊为群id，私聊为对方邮箱
        /// </summary>
        public string ServerId
        {
            // Checked in order: a stored mChatId wins, then a group uses To (the group id), and a
            // private chat uses the other party. Example: logged in as a@x, From "A@X", To "b@y" →
            // "b@y"; From "b@y" → "b@y".
            get
            {
                if (!string.IsNullOrEmpty(this.mChatId))
                {
                    return this.mChatId;
                }
                if (this.McType == MCMessageType.GroupMessage)
                {
                    return this.To;
                }
                return Util.CompareString(this.mFrom, MCAccount.GetDefaultAccountId(), (int)StringComparison.OrdinalIgnoreCase) ? this.To : this.mFrom;
            }
        }
        /// <summary>
        /// The setter keeps FromOneself and mDirection in step (1 sent, 0 received); the getter
        /// reads FromOneself only.
        /// </summary>
        public bool IsSelf
        {
            get { return this.FromOneself; }
            set { this.FromOneself = value; this.mDirection = value ? 1 : 0; }
        }
        /// <summary>
        /// 本地消息表中的行号
        /// </summary>
        public long BlockId
        {
            get { return this.mBlockId; }
            set { this.mBlockId = value; }
        }
        /// <summary>
        /// This and T return the raw millisecond mTime, not the microsecond Time.
        /// </summary>
        public long MCBlockTime
        {
            get { return this.mTime; }
        }
        public long T
        {
            get { return this.mTime; }
        }
        /// <summary>
        /// 会话类型：GroupMessage 群聊，UNIT 私聊
        /// </summary>
        public MCMessageType McType
        {
            get { return this.mMcType; }
            set { this.mMcType = value; }
        }
        public string MCGroupId
        {
            // Null for a private chat.
            get { return this.McType == MCMessageType.GroupMessage ? this.To : null; }
        }
        public string SenderId
        {
            get { return this.From; }
        }
        public string Name
        {
            // Without an explicit name, the sender's mail name is looked up on every read; null
            // when From is null.
            get { return this.mName ?? (this.From == null ? null : MCMail.CreatMCMail(this.From).Name); }
            set { this.mName = value; }
        }
        public string Content
        {
            get { return this.mMessage; }
            set { this.mMessage = value; }
        }
        public long CreateTime
        {
            get { return this.mCreateTime; }
            set { this.mCreateTime = value; }
        }
        /// <summary>
        /// Pool helpers set it true after a successful upload or voice conversion and false when
        /// PoolSendMessageFile starts publishing.
        /// </summary>
        public bool UploadIng
        {
            get { return this.mUploadIng; }
            set { this.mUploadIng = value; }
        }
        /// <summary>
        /// 消息的Json（同 JsonMessage）
        /// </summary>
        public JObject JsonObject
        {
            get { return this.JsonMessage; }
            set { this.JsonMessage = value; }
        }
        /// <summary>
        /// Protected alias of JsonMessage used by the RefreshJsonMessage overrides.
        /// </summary>
        protected JObject mJoMessage
        {
            get { return this.JsonMessage; }
            set { this.JsonMessage = value; }
        }

        /// <summary>
        /// 初始化发布的消息：新的消息id，发送者为登录账号，接收者为会话的对方（私聊邮箱或群id），时间为现在
        /// </summary>
        public void InitialPublish(MCChat mccChat)
        {
            // mccChat must be non-null. For a group the chat's group id is passed on; for a
            // private chat null is passed, which leaves To untouched, so To is set to ToMail
            // afterwards.
            this.Chat = mccChat;
            this.InitialPublish(mccChat.IsGroupChat ? mccChat.to : null);
            if (!mccChat.IsGroupChat)
            {
                this.To = mccChat.ToMail;
            }
        }

        /// <summary>
        /// 初始化发布的消息；群id不为空时为该群的消息
        /// </summary>
        public void InitialPublish(string strGroupId)
        {
            this.Type = MCMqttMessageType.Publish;
            this.State = MCMqttMessageState.Publish;
            // The type is derived from the subclass name only when none was set beforehand.
            if (this.MessageType == MCMessageType.None)
            {
                this.MessageType = GetClassMessageType(this);
            }
            // Format "N" gives 32 hex digits without hyphens.
            this.MessageId = Guid.NewGuid().ToString("N");
            this.From = MCAccount.GetDefaultAccountId();
            // Also sets mDirection to 1 through the IsSelf setter.
            this.IsSelf = true;
            // With no group id, McType keeps its current value (UNIT by default) and To is left
            // for the caller.
            if (strGroupId != null)
            {
                this.McType = MCMessageType.GroupMessage;
                this.To = strGroupId;
            }
            // Dividing by 1000 and multiplying back truncates Time to a whole millisecond:
            // 1,234,567 → mTime 1,234 → Time 1,234,000.
            this.mTime = DateTime.Now.ToMicroSecond() / 1000;
            this.Time = this.mTime * 1000;
            this.CreateTime = this.mTime;
        }

        /// <summary>
        /// 初始化收到的消息
        /// </summary>
        public void InitialSubscribe()
        {
            // Marks the message as received; id, sender and time are left to Analysis or the
            // caller.
            this.Type = MCMqttMessageType.Subscribe;
            this.State = MCMqttMessageState.Subscribe;
            if (this.MessageType == MCMessageType.None)
            {
                this.MessageType = GetClassMessageType(this);
            }
        }

        /// <summary>
        /// 从本地消息表的行初始化
        /// </summary>
        public void InitialDataRow(DataRow drMessage)
        {
            // The directly cast and Convert columns (_id, MessageId, MessageType, ChatType, Time,
            // Direction, ServerBlockId, IsRepeal, Failure) must hold values, since a DBNull there
            // throws; the "as" casts yield null for DBNull.
            this.BlockId = Convert.ToInt64(drMessage[TABLE_FIELD_ID]);
            this.MessageId = (string)drMessage[TABLE_FIELD_MESSAGE_ID];
            this.mChatId = drMessage[TABLE_FIELD_CHAT_ID] as string;
            this.MessageType = Util.GetEnumByString<MCMessageType>((string)drMessage[TABLE_FIELD_MESSAGE_TYPE]);
            this.mFrom = drMessage[TABLE_FIELD_FROM] as string;
            this.To = drMessage[TABLE_FIELD_TO] as string;
            // ChatType 1 means group chat; any other number means private chat.
            this.McType = Convert.ToInt32(drMessage[TABLE_FIELD_CHAT_TYPE]) == 1 ? MCMessageType.GroupMessage : MCMessageType.UNIT;
            this.mTime = Convert.ToInt64(drMessage[TABLE_FIELD_TIME]);
            this.Time = this.mTime * 1000;
            // The IsSelf setter normalises mDirection, so a stored Direction of 2 becomes IsSelf
            // false and mDirection 0.
            this.IsSelf = Convert.ToInt32(drMessage[TABLE_FIELD_DIRECTION]) == 1;
            this.mServerBlockId = Convert.ToInt64(drMessage[TABLE_FIELD_SERVER_BLOCK_ID]);
            this.mIsRepeal = Convert.ToInt32(drMessage[TABLE_FIELD_REPEAL]);
            this.RepealFrom = drMessage[TABLE_FIELD_REPEAL_FROM] as string;
            this.mFailure = Convert.ToInt64(drMessage[TABLE_FIELD_FAILURE]);
            this.mMessage = drMessage[TABLE_FIELD_MESSAGE] as string;
            // The three steps depend on each other: the bytes are decoded to StringMessage, which
            // is then parsed into JsonMessage.
            this.Message = drMessage[TABLE_FIELD_CONTENT] as byte[];
            this.StringMessage = MCUtil.MessageContentToStr(this.Message);
            this.JsonMessage = MCConvert.JsonToJObject(this.StringMessage);
            // Type follows the direction, while State is Subscribe for both directions.
            this.Type = this.IsSelf ? MCMqttMessageType.Publish : MCMqttMessageType.Subscribe;
            this.State = MCMqttMessageState.Subscribe;
            // Chat is looked up only after mChatId has been read from the row.
            this.Chat = MCChatLocalMgr.Instance.SelectById(this.mChatId);
        }

        /// <summary>
        /// 由Json消息（MQTT推送、服务器记录）的公共字段初始化消息
        /// </summary>
        public static void Analysis(MCMessage msg, JObject joP)
        {
            // Goes through the MessageId setter, so the base Id is updated too.
            msg.MessageId = (string)joP[FIELD_ID];
            msg.mFrom = (string)joP[FIELD_FROM];
            msg.To = (string)joP[FIELD_TO];
            // The nullable cast lets a missing chat_type fall through to a private chat instead of
            // throwing.
            msg.McType = (int?)joP[FIELD_CHAT_TYPE] == 1 ? MCMessageType.GroupMessage : MCMessageType.UNIT;
            // Without a time field, any existing mTime and Time are kept.
            if (joP[FIELD_TIME] != null)
            {
                msg.mTime = (long)joP[FIELD_TIME];
                msg.Time = msg.mTime * 1000;
            }
            msg.IsRepeal = (bool?)joP[FIELD_RECALL] == true;
            // Only a JSON object replaces At; a missing or non-object "at" keeps the current map.
            msg.At = joP[FIELD_AT] is JObject ? joP[FIELD_AT].ToObject<Dictionary<string, string>>() : msg.At;
            // Case-insensitive comparison; it also sets mDirection through IsSelf.
            msg.IsSelf = Util.CompareString(msg.mFrom, MCAccount.GetDefaultAccountId(), (int)StringComparison.OrdinalIgnoreCase);
            // Must run after From, To and McType are set. ServerId returns an already stored
            // mChatId first, so a previously set chat id survives.
            msg.mChatId = msg.ServerId;
            msg.Chat = MCChatLocalMgr.Instance.SelectById(msg.mChatId);
            // The whole input object is kept as compact single-line text.
            msg.StringMessage = joP.ToString(Formatting.None);
            msg.JsonMessage = joP;
            // Only a message with no Type yet becomes a received one; a message already
            // initialised as Publish keeps its Type and State.
            if (msg.Type == MCMqttMessageType.None)
            {
                msg.Type = MCMqttMessageType.Subscribe;
                msg.State = MCMqttMessageState.Subscribe;
            }
        }

        /// <summary>
        /// 由Json消息创建消息对象
        /// </summary>
        public static MCMessage Analysis(JObject joP)
        {
            MCMessage msg = new MCMessage();
            // MessageType is taken from the name under "type" before the shared fields are filled.
            msg.MessageType = Util.GetEnumByString<MCMessageType>((string)joP[FIELD_TYPE]);
            Analysis(msg, joP);
            return msg;
        }

        /// <summary>
        /// 完整的Json消息：消息的Json加上id（Json中已有时不变，如撤回的是被撤回消息的id）、类型、发送者、接收者、会话类型与时间
        /// </summary>
        public JObject GetJsonMessage()
        {
            // Works on a deep clone, so building the full JSON never modifies JsonMessage itself.
            JObject jo = this.JsonMessage == null ? new JObject() : (JObject)this.JsonMessage.DeepClone();
            // Casting a missing token to string gives null, so the ?? falls back to MessageId.
            jo[FIELD_ID] = (string)jo[FIELD_ID] ?? this.MessageId;
            jo[FIELD_TYPE] = this.MessageType.ToString();
            jo[FIELD_MSG_TYPE] = (int)this.MessageType;
            jo[FIELD_FROM] = this.From;
            jo[FIELD_TO] = this.To;
            jo[FIELD_CHAT_TYPE] = this.McType == MCMessageType.GroupMessage ? 1 : 0;
            jo[FIELD_TIME] = this.mTime;
            // When At is null, any "at" already present in the JSON is left as it was.
            if (this.At != null)
            {
                jo[FIELD_AT] = JObject.FromObject(this.At);
            }
            // A missing or non-object "data", such as a string, is replaced by an empty object.
            if (!(jo[FIELD_DATA] is JObject))
            {
                jo[FIELD_DATA] = new JObject();
            }
            return jo;
        }

        /// <summary>
        /// 服务器推送的消息：记下所在的块
        /// </summary>
        public virtual MCMessage getServerMessage(long lonBlock)
        {
            // Returns the same instance so the call can be chained; subclasses may override it.
            this.mServerBlockId = lonBlock;
            return this;
        }

        /// <summary>
        /// 设置提示内容：操作者的名字与操作（0 发送，1 抖动，2 撤回）
        /// </summary>
        public void SetBaseHint(MCChat mccChat, string strName, int inType = 2)
        {
            // A null chat keeps the current one. inType indexes the three hints, so only 0 to 2
            // are valid; any other value throws IndexOutOfRangeException. With inType 2 the text
            // becomes strName + " 撤回了一条消息".
            this.Chat = mccChat ?? this.Chat;
            string[] arrHints = { " 发送了一条消息", " 发送了一个窗口抖动", " 撤回了一条消息" };
            this.mMessage = strName + arrHints[inType];
        }

        /// <summary>
        /// 保存会话的消息到本地消息表
        /// </summary>
        public static void SaveMessages(MCChat mccChat, List<MCMessage> listMessage)
        {
            // Each message is bound to the given chat and gets its chat id before it is passed to
            // UpsertChatMessageByMessageId, so the stored row carries that chat id.
            foreach (MCMessage msg in listMessage)
            {
                msg.Chat = mccChat;
                msg.mChatId = mccChat.Id;
                MCChatLocalMgr.Instance.UpsertChatMessageByMessageId(msg);
            }
        }

        /// <summary>
        /// 在线程池中上传文件消息的文件，成功后发布消息
        /// </summary>
        public static void PoolUploadFile(MCMessage msg)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                // The message must be an MCMessageFile, or the cast throws on the pool thread.
                MCMessageFile mcmFile = (MCMessageFile)msg;
                MCServerResult<JObject> mcsrUpload = MCServer.Instance.ChatUploadFile(Path.Combine(mcmFile.File.mStrDirectory, mcmFile.File.mStrName), new HttpRequestOut());
                // On failure the previous key is kept. UploadIng mirrors success, and both the
                // show-state refresh and UploadFilePublishMessage run whatever the outcome.
                mcmFile.File.Key = mcsrUpload.isSucceed ? (string)mcsrUpload.obj["key"] : mcmFile.File.Key;
                mcmFile.File.UploadState = mcsrUpload.isSucceed ? MCFileUploadState.SUCCESS : MCFileUploadState.FAIL;
                mcmFile.UploadIng = mcsrUpload.isSucceed;
                mcmFile.RefreshShowState();
                mcmFile.UploadFilePublishMessage();
            });
        }

        /// <summary>
        /// 在线程池中发布文件消息
        /// </summary>
        public static void PoolSendMessageFile(MCMessage msg)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                // The JSON is rebuilt from the current properties before publishing; without a
                // Chat, nothing is published.
                msg.UploadIng = false;
                msg.RefreshJsonMessage();
                msg.Chat?.PublishMessageAsync(msg);
            });
        }

        /// <summary>
        /// 在线程池中把语音消息的录音转为数据，成功后发布消息
        /// </summary>
        public static void PoolUploadVoice(MCMessage msg)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                MCMessageVoice mcmVoice = (MCMessageVoice)msg;
                // Only an IOException from ReadWAV marks the voice upload as failed; any other
                // exception escapes the worker.
                try
                {
                    mcmVoice.Voice.ReadWAV();
                    mcmVoice.Voice.UploadState = MCVoiceUploadState.SUCCESS;
                }
                catch (IOException)
                {
                    mcmVoice.Voice.UploadState = MCVoiceUploadState.FAIL;
                }
                mcmVoice.UploadIng = mcmVoice.Voice.UploadState == MCVoiceUploadState.SUCCESS;
                mcmVoice.RefreshShowState();
                mcmVoice.WAVToDataPublishMessage();
            });
        }

        /// <summary>
        /// 在线程池中发布语音消息
        /// </summary>
        public static void PoolSendMessageVoice(MCMessage msg)
        {
            // Voice messages go through the same publish path as file messages.
            PoolSendMessageFile(msg);
        }

        /// <summary>
        /// 在线程池中下载文件到它的文件夹；下载结束（已保存或失败）时设置下载状态
        /// </summary>
        public static void PoolFileDownloaded(MCFile mcfFile)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(mcfFile.mStrDirectory);
                HttpRequestOut hroOut = new HttpRequestOut();
                // Attached before the download starts. Each Changed event sets downloadState:
                // SUCCESS when the request state is Finish and FAIL for any other state.
                hroOut.Changed += (sender, e) => mcfFile.downloadState = hroOut.State == HttpRequestState.Finish ? MCFileDownloadState.SUCCESS : MCFileDownloadState.FAIL;
                MCServer.Instance.ChatDownloadFile(mcfFile.Key, mcfFile.Cache, hroOut);
            });
        }

        /// <summary>
        /// 消息类型取自子类名（MCMessageHint → HINT），不是这些类型时为 None
        /// </summary>
        private static MCMessageType GetClassMessageType(MCMessage msg)
        {
            // Drops as many characters as "MCMessage" has and upper-cases the rest, without
            // checking the prefix: MCMessageVoice → "VOICE"; the base class itself yields an empty
            // string.
            return Util.GetEnumByString<MCMessageType>(msg.GetType().Name.Substring("MCMessage".Length).ToUpper());
        }
        #endregion

        public MCMessage()
        {
            this.StateChanged += this.MCMessage_StateChanged;
        }
        /// <summary>
        /// Type is copied again after the base constructor runs.
        /// </summary>
        public MCMessage(MCMqttMessage msg)
            : base(msg)
        {
            this.Type = msg.Type;
            this.StateChanged += this.MCMessage_StateChanged;
        }
        /// <summary>
        /// For a null source only the state handler is attached.
        /// </summary>
        public MCMessage(MCMessage msg)
            : base(msg)
        {
            if (msg == null)
            {
                this.StateChanged += this.MCMessage_StateChanged;
                return;
            }
            this.QuoteMessageId = msg.QuoteMessageId;
            // At and Chat are references, so the copy shares the same dictionary and chat object
            // with the source.
            this.At = msg.At;
            this.MessageType = msg.MessageType;
            this.From = msg.From;
            // These two go through setters that raise PropertyChanged when the value changes.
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
            // The show-time fields, SaveDatabase, UploadIng and mIsDontAutoDownload are not
            // carried over and start at their defaults.
            this.mOtherClientToMe = msg.OtherClientToMe;
            this.mShowState = msg.ShowState;
            this.mShowStateText = msg.ShowStateText;
            this.mMessageId = msg.mMessageId;
            this.mChatId = msg.mChatId;
            this.mServerBlockId = msg.mServerBlockId;
            this.mTime = msg.mTime;
            this.mDirection = msg.mDirection;
            this.mMessage = msg.mMessage;
            this.mIsRetry = msg.mIsRetry;
            this.mFailure = msg.mFailure;
            this.mBlockId = msg.mBlockId;
            this.mMcType = msg.mMcType;
            this.mCreateTime = msg.mCreateTime;
            this.mName = msg.mName;

            this.StateChanged += this.MCMessage_StateChanged;
        }

        /// <summary>
        /// Does nothing here; it is virtual so subclasses can override it.
        /// </summary>
        public virtual void Retry()
        {
        }

        public void RefreshShowTime()
        {
            // The time is shown only for the Timeout, Failed and None states.
            this.mIsShowTime = this.State == MCMqttMessageState.Timeout ||
                this.State == MCMqttMessageState.Failed ||
                this.State == MCMqttMessageState.None;
            // Two-digit year with millisecond precision. The fields are written directly,
            // bypassing the IsShowTime setter, so both notifications are raised explicitly.
            this.mShowTime = this.Time.GetMicroSecond().ToLocalDateTime().ToString("yy/MM/dd HH:mm:ss.fff");
            this.OnPropertyChanged("ShowTime");
            this.OnPropertyChanged("IsShowTime");
        }

        /// <summary>
        /// Runs on every state change, so the shown time and its visibility follow State.
        /// </summary>
        private void MCMessage_StateChanged(object sender, EventArgs e)
        {
            this.RefreshShowTime();
        }

        public static void ThreadRefreshDatabase(MCMessage mcmMessage)
        {
            // Messages without SaveDatabase are never written to the database.
            if (!mcmMessage.SaveDatabase)
            {
                return;
            }
            MCDatabase.RefreshMessage(mcmMessage);
        }

        public static MCMessage FromId(string strId)
        {
            // Looks up the shared message registry of the base class; an entry that is not an
            // MCMessage throws InvalidCastException.
            return (MCMessage)MCMqttMessage.mAllMessage[strId];
        }

        public string ToAbstract()
        {
            // Preview text for the message. Text and emoji messages cast to their subclasses; the
            // emoji case uses the Alt of the first backend source whose string equals the emoji,
            // and First throws InvalidOperationException when none matches.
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
            // Never returns null.
            return this.StringMessage ?? string.Empty;
        }

        public override void RefreshJsonMessage()
        {
            // Replaces the stored JSON with a fresh clone built from the current properties.
            this.mJoMessage = this.GetJsonMessage();
        }

        public override void RefreshJsonMessage(JObject joChild)
        {
            this.mJoMessage = this.GetJsonMessage();
            if (joChild != null)
            {
                // Json.NET's default Merge applies joChild on top: nested objects are merged key
                // by key, and joChild's plain values win.
                this.mJoMessage.Merge(joChild);
            }
        }
        protected override void Dispose(bool disposing)
        {
            // A second Dispose returns early, so the references are cleared only once.
            if (this.IsDisposed)
            {
                return;
            }

            // Drops the references to the at map, the chat and the sender mail before the base
            // class disposes.
            this.At = null;
            this.Chat = null;
            this.FromMail = null;

            base.Dispose(disposing);
        }
    }
}
