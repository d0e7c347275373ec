using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Tools;

namespace MailChatControl
{
    /// <summary>
    /// 会话：类型与对方（私聊为对方邮箱，群聊为群id）
    /// </summary>
    public class MCChat : NotifyPropertyClass
    {
        private MCContactType mType;
        public MCContactType Type
        {
            get { return mType; }
            set { mType = value; }
        }

        private string mTo;
        public string to
        {
            get { return mTo; }
            set { mTo = value; }
        }

        /// <summary>
        /// 会话id（同 to）
        /// </summary>
        public string Id
        {
            get { return mTo; }
            set { mTo = value; }
        }

        private string mName;
        public string Name
        {
            get { return mName ?? mTo; }
            set { mName = value; OnPropertyChanged("Name"); }
        }

        private string mAvatar;
        public string Avatar
        {
            get { return mAvatar; }
            set { mAvatar = value; OnPropertyChanged("Avatar"); }
        }

        private MCMessageType mChatType = MCMessageType.UNIT;
        /// <summary>
        /// 会话类型：UNIT 私聊，GroupMessage 群聊
        /// </summary>
        public MCMessageType ChatType
        {
            get { return mChatType; }
            set { mChatType = value; }
        }

        public bool IsGroupChat
        {
            get { return mChatType == MCMessageType.GroupMessage; }
        }

        public bool IsUser()
        {
            return !IsGroupChat;
        }

        private MCAccount mMcAccount;
        /// <summary>
        /// 会话所属的账号，默认为登录的账号
        /// </summary>
        public MCAccount McAccount
        {
            get { return mMcAccount ?? MCAccount.Default; }
            set { mMcAccount = value; }
        }

        public string OwnMail
        {
            get { return McAccount.Id; }
        }

        public string ToMail
        {
            get { return mTo; }
        }

        /// <summary>
        /// 对方邮箱的用户名与域名
        /// </summary>
        public string mAccount
        {
            get { return mTo == null ? null : mTo.Split('@')[0]; }
        }
        public string mServer
        {
            get { return mTo == null || mTo.IndexOf('@') < 0 ? "" : mTo.Substring(mTo.IndexOf('@') + 1); }
        }
        public string mNickname
        {
            get { return Name; }
        }

        public string SignPhone { get; set; }
        public string ToPhone { get; set; }
        public int Options { get; set; }
        public bool IsSub { get; set; } = true;
        public bool IsQunMing { get; set; }

        private bool mIsUnread;
        public bool IsUnread
        {
            get { return mIsUnread; }
            set { mIsUnread = value; OnPropertyChanged("IsUnread"); }
        }

        /// <summary>
        /// 本地消息的边界：最早的时间，最新的块与时间
        /// </summary>
        public long mlonTopLocalTime;
        public long mlonBottomLocalBlock;
        public long mlonBottomLocalTime;

        private SafeList<MCMessage> mMessages = new SafeList<MCMessage>();
        /// <summary>
        /// 会话中已载入、收到和发出的消息
        /// </summary>
        public SafeList<MCMessage> Messages
        {
            get { return mMessages; }
        }

        /// <summary>
        /// 会话所属账号的本地消息库
        /// </summary>
        public MCDatabase MCDatabase
        {
            get { return MCDatabase.GetMcDatabase(McAccount, mTo); }
        }

        public MCChat()
        {
            mType = MCContactType.Personal;
        }

        /// <summary>
        /// 参数中的账号与这些邮箱的会话（mcmUser 为发起的用户）
        /// </summary>
        public MCChat(MCParameter mcpParameter, MCMail mcmUser, IEnumerable<MCMail> listMails) : this()
        {
            List<MCMail> listTo = listMails.ToList();
            McAccount = new MCAccount(mcpParameter.Account.Address);
            mTo = string.Join(",", listTo.Select(m => m.Email));
            mName = string.Join("、", listTo.Select(m => m.Name));
        }

        /// <summary>
        /// 会话的对方（地址为 to）
        /// </summary>
        [JsonIgnore]
        public MCMailAddress To
        {
            get { return new MCMailAddress(mTo, mName); }
        }

        /// <summary>
        /// 临时的会话id
        /// </summary>
        [JsonIgnore]
        public string TemporaryId { get; set; }

        private MCChatEditer mEditer = new MCChatEditer();
        /// <summary>
        /// 会话的编辑内容
        /// </summary>
        [JsonIgnore]
        public MCChatEditer Editer
        {
            get { return mEditer; }
        }

        /// <summary>
        /// 会话的收发
        /// </summary>
        [JsonIgnore]
        public MCChatSendRecved SendRecved
        {
            get { return new MCChatSendRecved(this); }
        }

        /// <summary>
        /// 会话id（同 Id，没有时为空串）
        /// </summary>
        public string ID
        {
            get { return mTo ?? ""; }
            set { mTo = value; }
        }

        /// <summary>
        /// 会话的成员：私聊为对方
        /// </summary>
        public virtual List<MCMail> MailList
        {
            get { return mTo != null && mTo.IndexOf('@') > 0 ? new List<MCMail> { MCMail.CreatMCMail(mTo) } : new List<MCMail>(); }
        }

        /// <summary>
        /// 加人时是否新建群（私聊加人成为新的群聊，群聊加人只加入本群）
        /// </summary>
        public bool CanUpdateAdd
        {
            get { return !IsGroupChat; }
        }

        /// <summary>
        /// 消息属于此会话时为 true：私聊为与对方之间的消息
        /// </summary>
        public virtual bool WantSubscribe(MCMessage msg)
        {
            return !IsGroupChat && msg.McType != MCMessageType.GroupMessage && string.Equals(msg.ServerId, mTo, StringComparison.OrdinalIgnoreCase);
        }

        public virtual bool Filter(string strFilter)
        {
            return string.IsNullOrEmpty(strFilter) || Name.IndexOf(strFilter, StringComparison.OrdinalIgnoreCase) != -1 || (mTo ?? "").IndexOf(strFilter, StringComparison.OrdinalIgnoreCase) != -1;
        }

        /// <summary>
        /// 加入会话列表
        /// </summary>
        public virtual void AddContact()
        {
            MCChatsMgr.Instance.AddMcChat(McAccount, this);
        }

        /// <summary>
        /// 通知界面会话的消息有变化
        /// </summary>
        public void Notifying()
        {
            OnPropertyChanged("Messages");
        }

        /// <summary>
        /// 加入一条消息（同一消息id只加一次），收到的消息使会话未读
        /// </summary>
        public void AddMessage(MCMessage msg)
        {
            msg.Chat = this;
            lock (mMessages.Lock)
            {
                MCMessage mcmOld = mMessages.Find(m => m.MessageId == msg.MessageId);
                if (mcmOld != null)
                {
                    mMessages.Remove(mcmOld);
                }
                mMessages.Add(msg);
            }
            if (!msg.IsSelf)
            {
                IsUnread = true;
            }
            Notifying();
        }

        /// <summary>
        /// 记下已读：会话未读数在服务器上清零
        /// </summary>
        public void SaveReadLog(bool blnRead)
        {
            IsUnread = !blnRead;
            if (blnRead)
            {
                MCServer.Instance.ChatReset(mType, mTo);
            }
        }

        /// <summary>
        /// 发布消息：补全发送者、接收者与时间，加入会话并写入本地消息库，在后台发布到会话的主题
        /// （私聊为服务器接收的主题，群聊为群的主题），结果为是否发出
        /// </summary>
        public Task<bool> PublishMessageAsync(MCMessage msg)
        {
            if (string.IsNullOrEmpty(msg.MessageId))
            {
                msg.InitialPublish(this);
            }
            msg.RefreshJsonMessage();
            AddMessage(msg);
            MCChatLocalMgr.Instance.InsertChatMessage(msg);
            string strTopic = IsGroupChat ? MCMqttTopicHandle.GetGroupChatTopic(mTo) : MCMqttTopicHandle.GetMsgPublishTopic(OwnMail, ToMail);
            string strMessage = msg.GetJsonMessage().ToString(Formatting.None);
            return Task.Run(() =>
            {
                bool blnResult = MCMqttManage.Instance.Publish(strTopic, strMessage);
                if (!blnResult)
                {
                    msg.mFailure = (long)MCMessageFail.NET_FAIL;
                    msg.State = MCMqttMessageState.Failed;
                    MCChatLocalMgr.Instance.UpdateMessageFailed(msg);
                }
                return blnResult;
            });
        }

        /// <summary>
        /// 发送输入的文本，@ 的为这些邮箱
        /// </summary>
        public Task<bool> SendMessage(string strText, List<string> listAts)
        {
            Dictionary<string, string> dicAts = listAts.Distinct().ToDictionary(strMail => strMail, strMail => MCMail.CreatMCMail(strMail).Name);
            return PublishMessageAsync(MCMessageText.CreatePublish(this, strText, dicAts));
        }

        /// <summary>
        /// 发送文件：图片经 OSS（MCMessageImage），其他文件经服务器（MCMessageFile）
        /// </summary>
        public void SendFile(string strPath)
        {
            string strExtension = System.IO.Path.GetExtension(strPath).ToLowerInvariant();
            if (new[] { ".jpg", ".jpeg", ".gif", ".bmp", ".webp", ".png" }.Contains(strExtension))
            {
                MCMessageImage.CreatePublish(this, strPath);
            }
            else
            {
                MCMessageFile.CreatePublish(this, strPath).UploadFile();
            }
        }

        /// <summary>
        /// 发送表情：表情代码作为文字发送
        /// </summary>
        public Task<bool> SendEmoji(string strEmoji)
        {
            return SendMessage(strEmoji, new List<string>());
        }

        private MCGroup mChatGroup;
        /// <summary>
        /// 会话的群：群聊为其群，私聊为只有会话 id 与名称的群
        /// </summary>
        public MCGroup Group
        {
            get
            {
                if (this is MCChatGroup mccgChat)
                {
                    return mccgChat.Group;
                }
                return mChatGroup ?? (mChatGroup = new MCGroup { Id = mTo, Name = Name });
            }
        }

        /// <summary>
        /// 私聊的对方（群聊为 null）
        /// </summary>
        public MCMail Mail
        {
            get { return IsGroupChat || mTo == null ? null : MCMail.CreatMCMail(mTo); }
        }

        private bool mIsContinuityMsg;
        /// <summary>
        /// 是否连续消息（会话名旁的箭头隐藏）
        /// </summary>
        public bool IsContinuityMsg
        {
            get { return mIsContinuityMsg; }
            set { mIsContinuityMsg = value; OnPropertyChanged("IsContinuityMsg"); }
        }

        /// <summary>
        /// 发送框中引用的消息
        /// </summary>
        public string QuoteMessageId { get; set; }

        /// <summary>
        /// 会话的发送框（界面打开会话时设置）
        /// </summary>
        public IMessageEditor Editor { get; set; }

        /// <summary>
        /// 会话所属的账号（同 McAccount）
        /// </summary>
        public MCAccount OwnerMailBox
        {
            get { return McAccount; }
        }

        private MCChatThreadData mData;
        /// <summary>
        /// 会话中消息的后台操作
        /// </summary>
        public MCChatThreadData Data
        {
            get { return mData ?? (mData = new MCChatThreadData(this)); }
        }

        /// <summary>
        /// 撤回自己的消息：服务器记下撤回，撤回消息发到会话
        /// </summary>
        public void RepealMessage(MCMessage msg)
        {
            MCServerResult mcsrResult = MCServer.Instance.ChatRecall(mType, mTo, msg.MessageId);
            if (mcsrResult.IsSucceed)
            {
                msg.IsRepeal = true;
                PublishMessageAsync(MCMessageRepeal.CreatePublish(this, msg.MessageId));
            }
        }

        /// <summary>
        /// 删除消息：服务器（群聊从群记录删除，私聊为个人删除）、本地消息库与本会话中都删除
        /// </summary>
        public void DeleteMessage(MCMessage msg)
        {
            if (IsGroupChat)
            {
                MCServer.Instance.ChatDeleteMessage(mTo, msg.MessageId);
            }
            else
            {
                MCServer.Instance.UserChatDeleteMessage(true, mTo, msg.MessageId);
            }
            MCDatabase.Delete(msg.MessageId);
            lock (mMessages.Lock)
            {
                mMessages.Remove(msg);
            }
            Notifying();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
