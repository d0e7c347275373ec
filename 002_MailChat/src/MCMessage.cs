using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PelteRo;
using Tools;

namespace MailChatControl
{
    /// <summary>
    /// Extends MCMessageLink with the fields of an account notice: id, type, event type, title,
    /// sender and URL. Instances come from CreateSubscribe or CreateDataRow, and only the database
    /// path resolves the sender's MCMail card.
    /// </summary>
    public class MCMessageOA: MCMessageLink
    {
        private string mOAId;
        private MCMessageOAType mOAType;
        private string mEventType;
        private string mOATitle;
        private string mOAFrom;
        private string mOAFromName;
        private string mOAUrl;
        /// <summary>
        /// Filled only by CreateDataRow, and only for a non-empty OAFrom. It stays null for
        /// messages built from JSON or with the public constructor, so readers of OAFromMail must
        /// handle null.
        /// </summary>
        private MCMail mOAFromMail;

        public string OAId
        {
            get { return mOAId; }
            set { mOAId = value; }
        }

        public MCMessageOAType OAType
        {
            get { return mOAType; }
            set { mOAType = value; }
        }

        public string EventType
        {
            get { return mEventType; }
            set { mEventType = value; }
        }

        public string OATitle
        {
            get { return mOATitle; }
            set { mOATitle = value; }
        }
        public string OAFrom
        {
            get { return mOAFrom; }
            set { mOAFrom = value; }
        }
        public string OAFromName
        {
            get { return mOAFromName; }
            set { mOAFromName = value; }
        }

        public string OAUrl
        {
            get { return mOAUrl; }
            set { mOAUrl = value; }
        }

        /// <summary>
        /// Computed on every read from OAFrom through the account singleton's AddDomain. Nothing is
        /// cached, so the value follows later changes to OAFrom.
        /// </summary>
        public string Name
        {
            get { return MCSettingAccount.GetInstance().AddDomain(OAFrom); }
        }

        public MCMail OAFromMail
        {
            get { return mOAFromMail; }
        }

        public MCMessageOA()
        {

        }

        /// <summary>
        /// Copies the base state from an existing message. The static factories use it and then
        /// overwrite the account fields.
        /// </summary>
        private MCMessageOA(MCMessage msg) : base (msg)
        {
        }

        public static MCMessageOA CreateSubscribe(MCMessage msg, JObject joP)
        {
            MCMessageOA mcmo = new MCMessageOA(msg);

            Analysis(mcmo, joP);

            return mcmo;
        }

        /// <summary>
        /// Rebuilds the notice from a stored row. Each direct cast needs its column to hold a
        /// non-null value of that type, because casting a DBNull value throws. EventType is not
        /// read here, so it stays null.
        /// </summary>
        public static MCMessageOA CreateDataRow(MCMessage msg, DataRow drMessage)
        {
            MCMessageOA mcmo = new MCMessageOA(msg);

            mcmo.OAId = (string) drMessage["OAId"];
            // Unboxing to the enum succeeds only if the column holds the enum itself or a value of
            // its underlying integer type.
            mcmo.OAType = (MCMessageOAType) drMessage["OAType"];
            mcmo.OATitle = (string)drMessage["OATitle"];
            mcmo.OAFrom = (string)drMessage["OAFrom"];
            mcmo.OAFromName = (string)drMessage["OAFromName"];
            mcmo.OAUrl = (string)drMessage["OAUrl"];

            Database dataBase = MCSettingAccount.GetInstance().DataBase;
            // A null or empty OAFrom skips the lookup and leaves OAFromMail null.
            if ((mcmo.OAFrom != null) && (mcmo.OAFrom.Length > 0))
            {
                mcmo.mOAFromMail = (MCMail)dataBase.BlockGet((int)e_BlockCacheType.Mail, mcmo.OAFrom.Trim().ToLower());
                if (mcmo.mOAFromMail == null)
                {
                    // On a cache miss a new MCMail is built from the untrimmed OAFrom. This code
                    // does not store it back in the cache.
                    mcmo.mOAFromMail = new MCMail(mcmo.OAFrom);
                }
            }
     
            return mcmo;
        }
        
        /// <summary>
        /// The base class has a static Analysis with the same signature, so the first call names
        /// MCMessage explicitly; an unqualified call would resolve to this method and recurse. A
        /// missing key gives null, because a string cast of an absent token returns null. OAType is
        /// not read from JSON and keeps its default.
        /// </summary>
        public static void Analysis(MCMessageOA mcmo, JObject joP)
        {
            MCMessage.Analysis(mcmo, joP);
            mcmo.OAId = (string)joP["OAId"];
            mcmo.EventType = (string)joP["EventType"];
            mcmo.OATitle = (string)joP["OATitle"];
            mcmo.OAFrom = (string)joP["OAFrom"];
            mcmo.OAFromName = (string)joP["OAFromName"];
            mcmo.OAUrl = (string)joP["OAUrl"];
        }

        /// <summary>
        /// Only OAId and EventType go into the child object handed to MCMessageLink. The title,
        /// sender and URL are not added here.
        /// </summary>
        public override void RefreshJsonMessage()
        {
            JObject joMessage = new JObject();

            joMessage["OAId"] = mOAId;
            joMessage["EventType"] = mEventType;

            base.RefreshJsonMessage(joMessage);
        }

        /// <summary>
        /// Wraps OAUrl in a redirect that asks for an external opener. The URL passes through
        /// AsUrlData before it becomes the url value.
        /// </summary>
        public string GetDataText()
        {
            string strLink = OAUrl;

            StringBuilder sbResult = new StringBuilder();

            sbResult.Append("mailchat://redirect?url=" + strLink.AsUrlData() + "&open_external=1&always_use_external=1");

            return sbResult.ToString(); 
        }

        /// <summary>
        /// Shows a diagnostic message box when the child has no Type key, then sets Type to the
        /// MessageType name in every case. An existing Type is therefore overwritten.
        /// </summary>
        public override void RefreshJsonMessage(JObject joChild)
        {
            if (joChild["Type"] == null)
            {
                MessageBox.Show("MCMessageOA RefreshJsonMessage joChild[\"Type\"] == null!");
            }
            joChild["Type"] = base.MessageType.ToString();
            base.RefreshJsonMessage(joChild);
        }
    }

    /// <summary>
    /// Shares a chat history: a summary, the history id used to build the log URL, the chat id and
    /// an expiry timestamp. ChatHistory starts empty, and only CreateDataRow sets its ChatId.
    /// </summary>
    public class MCMessageChatLog : MCMessage
    {

        private string mSummary;
        private string mHistoryId;
        private string mChatId;
        private long mExpire;
        /// <summary>
        /// Created with every instance and exposed without a setter, so ChatHistory is never null.
        /// </summary>
        private ChatHistory mChatHistory = new ChatHistory();

        private MCMessageChatLog()
        {

        }

        private MCMessageChatLog(MCMessage msg) : base(msg)
        { 
        
        }

        public string Summary
        {
            get { return mSummary; }
            set { mSummary = value; }
        }

        public string HistoryId
        {
            get { return mHistoryId; }
            set { mHistoryId = value; }
        }


        public string ChatId
        {
            get { return mChatId; }
            set { mChatId = value; }
        }

        public long Expire
        {
            get { return mExpire; }

            set { mExpire = value; }
        }

        public ChatHistory ChatHistory
        {
            get { return mChatHistory; }
        }

        /// <summary>
        /// The fields are assigned before RefreshJsonMessage, because that call copies their
        /// current values into the JSON.
        /// </summary>
        public static MCMessageChatLog CreatePublish(MCChat mccChat, string txtSummary, string historyId, string chatId, long expire)
        {
            MCMessageChatLog mclog = new MCMessageChatLog();

            mclog.ChatId = chatId;
            mclog.HistoryId = historyId;
            mclog.Summary = txtSummary;
            mclog.Expire = expire;

            mclog.RefreshJsonMessage();

            return mclog;
        }

        public static MCMessageChatLog CreateSubscribe(MCMessage msg, JObject joP)
        {
            MCMessageChatLog mclog = new MCMessageChatLog(msg);

            Analysis(mclog, joP);

            mclog.Summary = (string)joP["Summary"];
            mclog.HistoryId = (string)joP["HistoryId"];
            mclog.ChatId = (string)joP["ChatId"];
            // A missing or null Expire becomes 0 instead of throwing. The string fields above
            // simply become null.
            mclog.Expire = (long?)joP["Expire"] ?? 0;

            return mclog;
        }

        public override string ToString()
        {
            // Joins the sender Name with the expiry stamp. The stamp is turned into a string first
            // because GetStamp2DateTime is given a string here.
            return "查看" + Name + "的聊天记录；过期时间：" + NHConvert.GetStamp2DateTime(mExpire + "");
        }

        public override void Retry()
        {
        }

        public override void RefreshJsonMessage()
        {
            JObject joMessage = new JObject();

            joMessage["Summary"] = Summary;
            joMessage["HistoryId"] = HistoryId;
            joMessage["ChatId"] = ChatId;
            // Expire is stored as a string in the JSON, not as a number.
            joMessage["Expire"] = Expire+"";

            base.RefreshJsonMessage(joMessage);
        }

        public override void RefreshJsonMessage(JObject joChild)
        {
            if (joChild["Type"] == null)
            {
                MessageBox.Show("MCMessageChatLog RefreshJsonMessage joChild[\"Type\"] == null!");
            }
            joChild["Type"] = base.MessageType.ToString();
            base.RefreshJsonMessage(joChild);
        }

        /// <summary>
        /// Builds a redirect to the log page for HistoryId, plus a meta fragment naming the sender
        /// and the chat's display name. MCMessageAdapter must return a participant for ChatId,
        /// because ParticipantId is read from the result directly.
        /// </summary>
        public string GetDataText()
        {
            // HistoryId is appended as is, and the whole URL is then passed through AsUrlData when
            // it becomes the url value.
            string strUrl = "https://logs.chathistory.example/Log.aspx?q=" + HistoryId;
            ChatParticipant cpSelf = MCMessageAdapter.GetChatParticipant(ChatId);
            string strName = MCControlUtil.GetChatName(cpSelf.ParticipantId);

            StringBuilder sbResult = new StringBuilder();

            // The braces and quotes of the meta fragment are written literally. Only the sender id
            // and the log name pass through AsUrlData.
            sbResult.Append("mailchat://redirect?url=" + strUrl.AsUrlData() +
                "&open_external=1&always_use_external=1&meta={\"sender\":\"" + SenderId.AsUrlData() + "\",\"log_name\":\"" + strName.AsUrlData() + "\"}");

            return sbResult.ToString();

        }

        /// <summary>
        /// Summary is not kept in the row, so it is set to null. ChatId is also copied into
        /// ChatHistory so both refer to the same chat. The Expire column must hold a 64-bit integer
        /// for the unboxing cast to succeed.
        /// </summary>
        public static MCMessageChatLog CreateDataRow(MCMessage msg, DataRow drMessage)
        {
            MCMessageChatLog mcmc = new MCMessageChatLog(msg);

            mcmc.Summary = null;
            mcmc.HistoryId = (string)drMessage["HistoryId"];
            mcmc.ChatId = (string)drMessage["ChatId"];
            mcmc.ChatHistory.ChatId = mcmc.ChatId;
            mcmc.Expire =  (long) drMessage["Expire"]; 

            mcmc.Name = null;

            return mcmc;
        }
    }

    /// <summary>
    /// Records that a dial request was closed. It holds the target number and the dial-in number,
    /// and GetDataText turns Telephone into an mcall dial link.
    /// </summary>
    public class MCMessageDialClose : MCMessage
    {
        private string mTelephone;
        private string mDialTelephone;

        public string Telephone
        {
            get { return mTelephone; }
            set { mTelephone = value; }
        }

        public string DialTelephone
        {
            get { return mDialTelephone; }
            set { mDialTelephone = value; }
        }


        public MCMessageDialClose()
        {

        }

        private MCMessageDialClose(MCMessage msg) : base(msg)
        {

        }

        public static MCMessageDialClose CreatePublish(MCChat mccChat, string strTelephone, string strDialTelephone)
        {
            MCMessageDialClose mcmd = new MCMessageDialClose();

            mcmd.Telephone = strTelephone;
            mcmd.DialTelephone = strDialTelephone;

            mcmd.RefreshJsonMessage();

            return mcmd;
        }

        public static MCMessageDialClose CreateSubscribe(MCMessage msg, JObject joP)
        {
            MCMessageDialClose mcmd = new MCMessageDialClose(msg);

            Analysis(mcmd, joP);

            mcmd.Telephone = (string)joP["Telephone"];
            mcmd.DialTelephone = (string)joP["DialTelephone"];

            return mcmd;
        }

        /// <summary>
        /// Writes the backing fields directly. Because the property setters only assign, this has
        /// the same effect as using them.
        /// </summary>
        public static MCMessageDialClose CreateDataRow(MCMessage msg, DataRow drMessage)
        {
            MCMessageDialClose mcmd = new MCMessageDialClose(msg);

            mcmd.mTelephone = (string)drMessage["Telephone"];
            mcmd.mDialTelephone = (string)drMessage["DialTelephone"];

            return mcmd;
        }

        /// <summary>
        /// Appends a fixed Chinese "please try again later" text to the base description.
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + "请稍后再试";
        }

        /// <summary>
        /// Retry does nothing for this message type.
        /// </summary>
        public override void Retry()
        {
        }

        public string GetDataText()
        {

            StringBuilder sbResult = new StringBuilder();

            // Only Telephone is placed after "mcall:dial?to=", and it passes through AsUrlData.
            // DialTelephone is not part of the link.
            sbResult.Append("mailchat://redirect?url=mcall:dial?to=" + mTelephone.AsUrlData() + "&open_external=1&always_use_external=1");

            return sbResult.ToString();

        }

        public override void RefreshJsonMessage()
        {
            JObject joMessage = new JObject();

            joMessage["Telephone"] = Telephone;
            joMessage["DialTelephone"] = DialTelephone;

            base.RefreshJsonMessage(joMessage);
        }

        public override void RefreshJsonMessage(JObject joChild)
        {
            if (joChild["Type"] == null)
            {
                MessageBox.Show("MCMessageDialClose RefreshJsonMessage joChild[\"Type\"] == null!");
            }
            joChild["Type"] = base.MessageType.ToString();
            base.RefreshJsonMessage(joChild);
        }
    }

    /// <summary>
    /// Represents a shared media card with title, text, link, icons, banner, picture and source. It
    /// also exposes a lazily parsed MCMedia view of the Media object in the message JSON.
    /// </summary>
    public class MCMessageMedia : MCMessage
    {
        /// <summary>
        /// 图片与视频项
        /// </summary>
        public class ImgMedia : MCMediaItem
        {
        }

        /// <summary>
        /// Empty subclass of MCMediaItem, like ImgMedia. Only the type itself tells a video item
        /// apart.
        /// </summary>
        public class VidMedia : MCMediaItem
        {
        }


        /// <summary>
        /// Plain integer kind set by CreatePublish. It falls back to 0 when subscribed JSON lacks
        /// it.
        /// </summary>
        private int mMediaType;
        private bool mIsShare;
        private string mMediaTitle;
        private string mMediaText;
        private string mMediaUrl;
        private string mMediaIco;
        private string mMediaBanner;
        private string mMediaPic;
        private string mMediaSourceIco;
        private string mMediaSourceName;

        public MCMessageMedia()
        {
        }

        /// <summary>
        /// Cache behind the Media property. It stays null until the first read.
        /// </summary>
        private MCMedia mMedia;

        /// <summary>
        /// 媒体的内容：消息 Json 的 Media
        /// </summary>
        public MCMedia Media
        {
            get
            {
                // Parsed on the first read and then cached, so later changes to JsonMessage are
                // not picked up. A null JsonMessage, or a Media value that is missing or not a
                // JSON object, yields an empty MCMedia rather than null.
                if (mMedia == null)
                {
                    JObject joMedia = JsonMessage == null ? null : JsonMessage["Media"] as JObject;
                    mMedia = joMedia == null ? new MCMedia() : joMedia.ToObject<MCMedia>();
                }
                return mMedia;
            }
        }

        private MCMessageMedia(MCMessage msg) : base(msg)
        {

        }

        public int MediaType
        {
            get { return mMediaType; }
            set { mMediaType = value; }
        }
 
        public bool IsShare
        {
            get { return mIsShare; }
            set { mIsShare = value; } 
        }

        public string MediaTitle
        {
            get { return mMediaTitle; }
            set { mMediaTitle = value; }
        }

        public string MediaText
        {
            get { return mMediaText; }
            set { mMediaText = value; }
        }

        public string MediaUrl
        {
            get
            { return mMediaUrl; }
            set
            { mMediaUrl = value; }
        }

        public string MediaIco
        {
            get { return mMediaIco; }
            set { mMediaIco = value; }
        }

        public string MediaBanner
        {
            get { return mMediaBanner; }
            set { mMediaBanner = value; }
        }

        public string MediaPic
        {
            get { return mMediaPic; }
            set { mMediaPic = value; }
        }

        public string MediaSourceIco
        {
            get { return mMediaSourceIco; }
            set { mMediaSourceIco = value; }
        }

        public string MediaSourceName
        {
            get { return mMediaSourceName; }
            set { mMediaSourceName = value; }
        }

        /// <summary>
        /// Reads the card from info under short keys (Title, Text, Url and so on).
        /// RefreshJsonMessage then writes them under Media-prefixed keys, which are the names
        /// CreateSubscribe reads back. info is indexed directly, so it must not be null.
        /// </summary>
        public static MCMessageMedia CreatePublish(MCChat mccChat, int intType, JObject info)
        {
            MCMessageMedia mcmm = new MCMessageMedia();

            mcmm.MediaType = intType;
            // IsShare travels as 1 or 0 rather than as a boolean. It is true only when the value
            // converts to exactly 1 through AsString and ToInt.
            mcmm.IsShare = info["IsShare"].AsString().ToInt() == 1;
            mcmm.MediaTitle = (string) info["Title"];
            mcmm.MediaText = (string)info["Text"];
            mcmm.MediaUrl = (string)info["Url"];
            mcmm.MediaIco = (string)info["Ico"];
            mcmm.MediaBanner = (string)info["Banner"];
            mcmm.MediaPic = (string)info["Pic"];
            mcmm.MediaSourceIco = (string)info["SourceIco"];
            mcmm.MediaSourceName = (string)info["SourceName"];

            mcmm.RefreshJsonMessage();

            return mcmm;
        }

        public static MCMessageMedia CreateSubscribe(MCMessage msg, JObject joP)
        {
            MCMessageMedia mcmm = new MCMessageMedia(msg);

            Analysis(mcmm, joP);

            // A missing MediaType defaults to 0.
            mcmm.MediaType = (int?)joP["MediaType"] ?? 0;
            mcmm.IsShare = joP["IsShare"].AsString().ToInt() == 1;
            mcmm.MediaTitle = (string)joP["MediaTitle"];
            mcmm.MediaText = (string)joP["MediaText"];
            mcmm.MediaUrl = (string)joP["MediaUrl"];
            mcmm.MediaIco = (string)joP["MediaIco"];
            mcmm.MediaBanner = (string)joP["MediaBanner"];
            mcmm.MediaPic = (string)joP["MediaPic"];
            mcmm.MediaSourceIco = (string)joP["MediaSourceIco"];
            mcmm.MediaSourceName = (string)joP["MediaSourceName"];

            return mcmm;
        }

        public override string ToString()
        {
            return base.ToString() + "请稍后再试";
        }

        public override void Retry()
        {
        }

        public override void RefreshJsonMessage()
        {
            JObject joMessage = new JObject();

            joMessage["MediaType"] = MediaType;
            // Written as 1 or 0 to match the integer comparisons in all three creation paths.
            joMessage["IsShare"] = IsShare ? 1 : 0;
            joMessage["MediaTitle"] = MediaTitle;
            joMessage["MediaText"] = MediaText;
            joMessage["MediaUrl"] = MediaUrl;
            joMessage["MediaIco"] = MediaIco;
            joMessage["MediaBanner"] = MediaBanner;
            joMessage["MediaPic"] = MediaPic;
            joMessage["MediaSourceIco"] = MediaSourceIco;
            joMessage["MediaSourceName"] = MediaSourceName;

            base.RefreshJsonMessage(joMessage);
        }

        public override void RefreshJsonMessage(JObject joChild)
        {
            if (joChild["Type"] == null)
            {
                MessageBox.Show("MCMessageMedia RefreshJsonMessage joChild[\"Type\"] == null!");
            }
            joChild["Type"] = base.MessageType.ToString();
            base.RefreshJsonMessage(joChild);
        }

        public string GetDataText()
        {
            string strLink = MediaUrl;

            StringBuilder sbResult = new StringBuilder();

            sbResult.Append("mailchat://redirect?url=" + strLink.AsUrlData() + "&open_external=1&always_use_external=1");

            return sbResult.ToString(); 
        }

        /// <summary>
        /// The MediaType and IsShare columns must hold boxed ints for the unboxing casts. IsShare
        /// is kept as an integer and compared with 1.
        /// </summary>
        public static MCMessageMedia CreateDataRow(MCMessage msg, DataRow drMessage)
        {
            MCMessageMedia mcmm = new MCMessageMedia(msg);

            mcmm.MediaType = (int) drMessage["MediaType"];
            mcmm.IsShare = ((int)drMessage["IsShare"]) == 1;
            mcmm.MediaTitle = (string)drMessage["MediaTitle"];
            mcmm.MediaText = (string)drMessage["MediaText"];
            mcmm.MediaUrl = (string)drMessage["MediaUrl"];
            mcmm.MediaIco = (string)drMessage["MediaIco"];
            mcmm.MediaBanner = (string)drMessage["MediaBanner"];
            mcmm.MediaPic = (string)drMessage["MediaPic"];
            mcmm.MediaSourceIco = (string)drMessage["MediaSourceIco"];
            mcmm.MediaSourceName = (string)drMessage["MediaSourceName"];

            return mcmm;
        }
    }

    /// <summary>
    /// Extends MCMessageChanged with a result file name, a sender and a read-only Hint. Hint can
    /// only come from a database row.
    /// </summary>
    public class MCMessageReceive : MCMessageChanged
    {
        //播报被呼叫者操作结果提示

        private string mFileName;

        private string mSender;
        private MCMail mSenderMail;
        private string mHint;

        public string FileName
        {
            get { return mFileName; }
            set { mFileName = value; }
        }

        public string Sender
        {
            get { return mSender; }
            set { mSender = value; }
        }

        //发送者名片
        public MCMail SenderMail
        {
            get { return mSenderMail; }
            set { mSenderMail = value; }
        }

        public string Hint
        {
            get { return mHint; }
        }

        private MCMessageReceive()
        {

        }

        private MCMessageReceive(MCMessage msg): base(msg)
        {

        }

        /// <summary>
        /// The file name is derived from the message id and a show flag. For example, id "m42" with
        /// blnIsShow true gives "m42_1", and with false gives "m42_0".
        /// </summary>
        public static MCMessageReceive CreatePublish(MCChat mccChat, string strSender, string strMessageId, string strFileName, bool blnIsShow)
        {
            MCMessageReceive mcmr = new MCMessageReceive();
            string strStatus = blnIsShow ? "1" :"0"; 

            mcmr.Sender = strSender; 
            mcmr.FileName = GetResultFileName(strMessageId, strStatus);
            
            mcmr.RefreshJsonMessage();

            return mcmr;
        }
        /// <summary>
        /// 结果提示的语音文件名：消息id与状态（1 显示，0 不显示）
        /// </summary>
        private static string GetResultFileName(string strMessageId, string strStatus)
        {
            return strMessageId + "_" + strStatus;
        }

        public static MCMessageReceive CreateSubscribe(MCMessage msg, JObject joP)
        {
            MCMessageReceive mcmr = new MCMessageReceive(msg);

            // Hint is not read on this path and stays null, although RefreshJsonMessage writes it.
            Analysis(mcmr, joP);

            mcmr.FileName = (string)joP["FileName"];
            mcmr.Sender = (string)joP["Sender"];
            
            return mcmr;
        }

        public static MCMessageReceive CreateDataRow(MCMessage msg, DataRow drMessage)
        {
            MCMessageReceive mcmr = new MCMessageReceive(msg);

            mcmr.FileName = (string) drMessage["FileName"];
            mcmr.mSender = (string) drMessage["Sender"];
            mcmr.mHint = (string)drMessage["Hint"];

            return mcmr;
        }

        public override string ToString()
        {
            // Debug-style text: the base description followed by the file name, the sender and
            // Content under short labels.
            return base.ToString() + ":fn=" + FileName + ";s=" + Sender + ";c=" + Content;  
        }

        /// <summary>
        /// Builds a redirect to an mcplayer voice link whose scheme prefix is already
        /// percent-encoded. The file name, sender and Content pass through AsUrlData. The send time
        /// from MC2OCTime(T) and MessageId are appended unchanged.
        /// </summary>
        public string GetDataText()
        {
            StringBuilder sbResult = new StringBuilder();

            sbResult.Append("mailchat://redirect?url=mcplayer%3A%2F%2Fvoice%3Fpath%3D"
                + FileName.AsUrlData() + "&sender=" + Sender.AsUrlData() + "&sent_time=" + MCMessageAdapter.MC2OCTime(T) + "&message_id="
                + MessageId + "&text=" + Content.AsUrlData() + "&open_external=1&always_use_external=1");

            return sbResult.ToString();
        }

        public override void RefreshJsonMessage()
        {
            JObject joMessage = new JObject();

            joMessage["FileName"] = FileName;
            joMessage["Sender"] = Sender;
            joMessage["Hint"] = Hint;

            base.RefreshJsonMessage(joMessage);
        }

        public override void RefreshJsonMessage(JObject joChild)
        {
            if (joChild["Type"] == null)
            {
                MessageBox.Show("RefreshJsonMessage joChild[\"Type\"] == null!");
            }
            joChild["Type"] = base.MessageType.ToString();
            base.RefreshJsonMessage(joChild);
        }
    }

    /// <summary>
    /// Describes a call: caller, callee, call kind, start and end ticks, and optional recording
    /// details. GetDataText picks the link to show from the caller and CallType.
    /// </summary>
    public class MCMessageDialResult : MCMessage
    {
        private string mDialId;         //服务端保存的呼叫Id

        private CallType mCallType;
        private string mCaller;     //呼叫方 -- 手机
        private string mCalled;     //被呼叫方-- 邮箱
        private long mStartTime;
        private long mEndTime;

        // 录音相关，不保存到数据
        public bool mRecordSucceed = false;
        /// <summary>
        /// GetDataText treats a handle as usable only when it is greater than 0. CreateDataRow sets
        /// it to -1.
        /// </summary>
        public int mRecordFileHandle;
        public string mRecordFile;

        public string DialId
        {
            get { return mDialId; }
            set { mDialId = value; }
        }

        public CallType CallType
        {
            get { return mCallType; }
            set { mCallType = value; }
        }

        public string Caller
        {
            get { return mCaller; }
            set { mCaller = value; }
        }

        public string Called
        {
            get { return mCalled; }
            set { mCalled = value; }
        }

        public long  StartTime
        {
            get { return mStartTime; }
            set { mStartTime = value; }
        }

        public long  EndTime
        {
            get { return mEndTime; }
            set { mEndTime = value; }
        }

        public bool RecordSucceed
        {
            get { return mRecordSucceed; }
            set { mRecordSucceed = value; }
        }

        public int RecordFileHandle
        {
            get { return mRecordFileHandle; }
            set { mRecordFileHandle = value; }
        }

        public string RecordFile
        {
            get { return mRecordFile; }
            set { mRecordFile = value; }
        }

        public MCMessageDialResult()
        {

        }

        private MCMessageDialResult(MCMessage msg) : base(msg)
        {

        }

        /// <summary>
        /// Marks the call as AudioMailDialIn, with the dial result's mobile as caller and strTo as
        /// callee. StartTime is the current tick from NHConvert, and EndTime stays 0 here.
        /// </summary>
        public static MCMessageDialResult CreatePublish(string strTopic, MCContactType mcctType, string strTo, DialResult drResult)
        {
            MCMessageDialResult mcmdr = new MCMessageDialResult();

            mcmdr.CallType = CallType.AudioMailDialIn;
            mcmdr.Caller = drResult.Mobile;
            mcmdr.Called = strTo;
            mcmdr.StartTime = NHConvert.GetTick();
            
            mcmdr.RefreshJsonMessage();

            return mcmdr;
        }

        /// <summary>
        /// The int, long and bool casts need their keys present. The string casts instead give null
        /// for a missing key. DialId is not read on this path.
        /// </summary>
        public static MCMessageDialResult CreateSubscribe(MCMessage msg, JObject joP)
        {
            MCMessageDialResult drBackup = new MCMessageDialResult(msg);

            Analysis(drBackup, joP);

            drBackup.CallType = (CallType)((int)joP["CallType"]);
            drBackup.mCaller = (string)joP["Caller"];
            drBackup.mCalled = (string)joP["Called"];
            drBackup.mStartTime = (long)joP["StartTime"];
            drBackup.mEndTime = (long)joP["EndTime"];

            // Recording state is restored from JSON here, while CreateDataRow resets it.
            drBackup.mRecordSucceed = (bool)joP["RecordSucceed"];
            drBackup.mRecordFileHandle = (int)joP["RecordFileHandle"];
            drBackup.mRecordFile = (string)joP["RecordFile"];

            return drBackup;
        }

        public static MCMessageDialResult CreateDataRow(MCMessage msg, DataRow drMessage)
        {
            MCMessageDialResult drBackup = new MCMessageDialResult(msg);

            drBackup.DialId = (string) drMessage["DialId"];

            drBackup.CallType = (CallType) ((int)drMessage["CallType"]);
            drBackup.mCaller = (string)drMessage["Caller"];
            drBackup.mCalled = (string)drMessage["Called"];
            drBackup.mStartTime = (long)drMessage["StartTime"];
            drBackup.mEndTime = (long)drMessage["EndTime"];
            
            // For rows the handle is -1, so the recording checks in GetDataText never pass. A
            // loaded AudioMailDialIn call therefore shows the dial-back link, and a loaded
            // AudioMailDialOut call shows an empty string.
            drBackup.mRecordSucceed = false;
            drBackup.mRecordFileHandle = -1;

            return drBackup;
        }

        public override string ToString()
        {
            // Appends the callee and the duration text that NHConvert.GetLongIntervalTime derives
            // from StartTime and EndTime.
            return base.ToString() + mCalled + "通话时长" + NHConvert.GetLongIntervalTime(mStartTime, mEndTime);
        }

        public override void Retry()
        {
        }

        public override void RefreshJsonMessage()
        {
            JObject joMessage = new JObject();

            joMessage["DialId"] = DialId;
            joMessage["CallType"] = (int) CallType;
            joMessage["Caller"] = Caller;
            joMessage["Called"] = Called;
            joMessage["StartTime"] = StartTime;
            joMessage["EndTime"] = EndTime;

            joMessage["RecordSucceed"] = RecordSucceed;
            joMessage["RecordFileHandle"] = RecordFileHandle;
            joMessage["RecordFile"] = RecordFile;

            base.RefreshJsonMessage(joMessage);
        }

        /// <summary>
        /// Returns an empty string when no case sets a link. Examples are Internet calls, unlisted
        /// call types and AudioMailDialOut without a recording.
        /// </summary>
        public string GetDataText()
        {
            string strMsg = "";
            //收起提示框
            //示例: mailchat://relay?auto_back=1&reason=USER_REJECT 
            if (Caller == MCDefine.PlatformPhone())
            {
                strMsg = "mailchat://relay?auto_back=1&reason=USER_REJECT";
            }
            //通话记录
            else
            {
                const string SPECIAL_URL = "mcplayer://voice?path=";
                const string SPECIAL_SENDER = "&sender=";
                const string SPECIAL_SENDT_TIME = "&sent_time=";
                const string SPECIAL_MESSAGE_ID = "&message_id=";
                const string BREAK_OPEN_EXTERNAL = "&open_external=1&always_use_external=1";

                switch (CallType)
                {
                    case CallType.Internet:
                        break;
                    case CallType.AudioPhoneCallIn:
                        strMsg = "tel:" + Called;
                        break;
                    case CallType.AudioPhoneCallOut: //确认呼出，拨打电话Dialer
                        strMsg = "tel:" + Called;
                        break;
                    case CallType.AudioMailDialIn: //确认呼入，打开录音
                        //1、回呼提示
                        strMsg = "mailchat://redirect?url=mcdialback%3A%2F%2Fdialback%3Ffaction%3Ddialback%26mobile%3D" +
                                 Called + "%26dial_mode%3Dp2e%26open_external%3D1";

                        //2、回放录音
                        if (mRecordFileHandle > 0 && !String.IsNullOrWhiteSpace(mRecordFile))
                        {
                            string playUrl = SPECIAL_URL + mRecordFile + SPECIAL_SENDER + MCSettingAccount.GetInstance().CurrentSender +
                                             SPECIAL_SENDT_TIME +
                                             StartTime + SPECIAL_MESSAGE_ID + mRecordFileHandle +
                                             BREAK_OPEN_EXTERNAL;

                            strMsg = playUrl;
                        }
                        break;
                    case CallType.AudioMailDialOut: //确认呼出，打开录音
                        // Unlike the dial-in case, the outgoing case shows the dial-back link
                        // (mode m2e) only when a recording exists.
                        if (mRecordFileHandle > 0 && !String.IsNullOrWhiteSpace(mRecordFile))
                        {
                            strMsg = "mailchat://redirect?url=mcdialback%3A%2F%2Fdialback%3Ffaction%3Ddialback%26mobile%3D" +
                                 Called + "%26dial_mode%3Dm2e%26open_external%3D1";
                        }
                        break;
                    default:
                        break;
                }
            }
            return strMsg;
        }

        public override void RefreshJsonMessage(JObject joChild)
        {
            if (joChild["Type"] == null)
            {
                MessageBox.Show("MCMessageDialResult RefreshJsonMessage joChild[\"Type\"] == null!");
            }
            joChild["Type"] = base.MessageType.ToString();
            base.RefreshJsonMessage(joChild);
        }
    }

    /// <summary>
    /// Holds a number to dial through a desk line: the ToString text asks the user to call
    /// DialTelephone and then dial Telephone. GetDataText links straight to tel: with Telephone.
    /// </summary>
    public class MCMessageDial : MCMessage
    {
        private string mTelephone;
        private string mDialTelephone;

        public string Telephone
        {
            get { return mTelephone; }
            set { mTelephone = value; }
        }

        public string DialTelephone
        {
            get { return mDialTelephone; }
            set { mDialTelephone = value; }
        }


        public MCMessageDial()
        {

        }

        private MCMessageDial(MCMessage msg) : base(msg)
        {

        }

        public static MCMessageDial CreatePublish(MCChat mccChat, string strTelephone, string strDialTelephone)
        {
            MCMessageDial mcmd = new MCMessageDial();

            mcmd.Telephone = strTelephone;
            mcmd.DialTelephone = strDialTelephone;

            mcmd.RefreshJsonMessage();

            return mcmd;
        }

        public static MCMessageDial CreateSubscribe(MCMessage msg, JObject joP)
        {
            MCMessageDial mcmd = new MCMessageDial(msg);

            Analysis(mcmd, joP);

            mcmd.Telephone = (string)joP["Telephone"];
            mcmd.DialTelephone = (string)joP["DialTelephone"];

            return mcmd;
        }

        public static MCMessageDial CreateDataRow(MCMessage msg, DataRow drMessage)
        {
            MCMessageDial mcmd = new MCMessageDial(msg);

            // Assigns the backing fields directly, which matches what the setters would do.
            mcmd.mTelephone = (string) drMessage["Telephone"];
            mcmd.mDialTelephone = (string)drMessage["DialTelephone"];

            return mcmd;
        }

        public override string ToString()
        {
            return base.ToString() + "需要致电" + DialTelephone + "接通座机拨打" + Telephone;
        }

        public override void Retry()
        {
        }

        public string GetDataText()
        {

            StringBuilder sbResult = new StringBuilder();

            // Telephone is inserted without AsUrlData, unlike in MCMessageDialClose, so it appears
            // in the link exactly as stored.
            sbResult.Append("mailchat://redirect?url=tel:" + Telephone + "&open_external=1&always_use_external=1");

            return sbResult.ToString();

        }

        public override void RefreshJsonMessage()
        {
            JObject joMessage = new JObject();

            joMessage["Telephone"] = Telephone;
            joMessage["DialTelephone"] = DialTelephone;

            base.RefreshJsonMessage(joMessage);
        }

        /// <summary>
        /// Same Type stamping as in the other message types: a missing key triggers the message
        /// box, and the key is then set from MessageType before the base call.
        /// </summary>
        public override void RefreshJsonMessage(JObject joChild)
        {
            if (joChild["Type"] == null)
            {
                MessageBox.Show("MCMessageDial RefreshJsonMessage joChild[\"Type\"] == null!");
            }
            joChild["Type"] = base.MessageType.ToString();
            base.RefreshJsonMessage(joChild);
        }
    }
}
