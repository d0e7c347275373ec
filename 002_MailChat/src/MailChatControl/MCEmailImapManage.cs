/*
 * Keeps one MailKit IMAP connection to a mailbox and maintains the inbox's unread message list and
 * unread count for data binding. RefreshEmailImap chains connect, authenticate, open inbox and an
 * unread check, skipping any step already satisfied, and counts consecutive failures.
 * ThreadRefreshEmailImap repeats that refresh on a background thread and sleeps for a time derived
 * from the failure count. Connect stores the setting and Authenticate stores the credentials, so
 * later refreshes can rebuild the session alone. A disconnect clears the inbox reference, and the
 * unread state is then changed by a full refetch, by pushed messages or by marking mail read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Net.Mail;
using System.Windows;
using System.Windows.Threading;
using System.Web;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Net.NetworkInformation;
using System.Web.UI;
using MailKit;
using MailKit.Net;
using MailKit.Net.Imap;
using MailKit.Security;
using MailKit.Search;
using MailChat;
using PelteRo;


namespace MailChatControl
{
    /// <summary>
    /// 邮箱操作类
    /// </summary>
    public class MCEmailImapManage : NotifyPropertyClass
    {
        #region 单例

        private static MCEmailImapManage mInstance;
        private static object mInstanceLockObject;
        static MCEmailImapManage()
        {
            mInstanceLockObject = new object();
        }

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two racing first callers from creating two instances.
        /// </summary>
        public static MCEmailImapManage Instance
        {
            get
            {
                if (mInstance == null)
                {
                    lock (mInstanceLockObject)
                    {
                        if (mInstance == null)
                        {
                            mInstance = new MCEmailImapManage();
                        }
                    }
                }
                return mInstance;
            }
        }

        #endregion

        public MCEmailImapManage()
        {
            // Only UID and flags by default; RefreshOldUnread adds Envelope, InternalDate and
            // BodyStructure to this set when it builds the summaries.
            mSummaryItemsAll = MessageSummaryItems.UniqueId | MessageSummaryItems.Flags;
            mSummaryItemsFlags = MessageSummaryItems.UniqueId | MessageSummaryItems.Flags | MessageSummaryItems.Size;
            mUnreadMessage = new List<MCEmailMessageSummary>();
        }
        #region 基本属性
        public ImapClient mClient;
        public string mMail;
        public string mPassword;
        private MCEmailSetting mSetting;
        private IMailFolder mInbox;
        private List<MCEmailMessageSummary> mUnreadMessage;
        private int mUnreadCount;

        /// <summary>
        /// 用于拿未读数量的，只需要拿Flags
        /// </summary>
        readonly MessageSummaryItems mSummaryItemsAll;
        /// <summary>
        /// 用于刷新拿标记的，拿Flags和Size
        /// </summary>
        readonly MessageSummaryItems mSummaryItemsFlags;
        /// <summary>
        /// Intervals are in milliseconds: 60000 is the base retry step, 600000 the ceiling and 1000
        /// the quick retry after a first failure.
        /// </summary>
        private int mRefreshIntervalMin = 1 * 60 * 1000;
        private int mRefreshIntervalMax = 10 * 60 * 1000;
        private int mRefreshIntervalQuick = 1000;
        private bool mIsUse = false;
        public bool IsUse
        {
            get
            {
                return mIsUse;
            }
            set
            {
                mIsUse = value;
            }
        }
        public MCEmailSetting Setting
        {
            get
            {
                return mSetting;
            }
        }
        public bool IsImapConnected
        {
            get
            {
                return mClient != null && mClient.IsConnected;
            }
        }
        public bool IsAuthenticate
        {
            get
            {
                return mClient != null && mClient.IsAuthenticated;
            }
        }
        public bool IsOpenInbox
        {
            get
            {
                // Requires authentication as well, so after a lost login the refresh reopens the
                // folder too.
                return IsAuthenticate && mInbox != null && mInbox.IsOpen;
            }
        }

        public int UnreadCount
        {
            get
            {
                return mUnreadCount;
            }
            set
            {
                // Notifies only on a real change, so setting the same count again raises no
                // UnreadCount event.
                bool bLoad = mUnreadCount != value;
                mUnreadCount = value;
                if (bLoad)
                {
                    NotifyPropertyChanged("UnreadCount");
                }
            }
        }
        public List<MCEmailMessageSummary> UnreadMessage
        {
            get
            {
                return mUnreadMessage;
            }
            // Replacing the list always notifies; the in-place Insert and Remove calls elsewhere
            // change the list without raising this event and only notify UnreadCount.
            set
            {
                mUnreadMessage = value;
                NotifyPropertyChanged("UnreadMessage");
            }
        }
        private string mAuthenticateResult;
        public string AuthenticateResult
        {
            get
            {
                return mAuthenticateResult;
            }
        }
        public int RefreshIntervalMin
        {
            get
            {
                return mRefreshIntervalMin;
            }
            set
            {
                mRefreshIntervalMin = value;
            }
        }
        public int RefreshIntervalMax
        {
            get
            {
                return mRefreshIntervalMax;
            }
            set
            {
                mRefreshIntervalMax = value;
            }
        }
        public int RefreshIntervalQuick
        {
            get
            {
                return mRefreshIntervalQuick;
            }
            set
            {
                mRefreshIntervalQuick = value;
            }
        }
        /// <summary>
        /// Number of consecutive failed refreshes; a successful refresh resets it to 0.
        /// </summary>
        private long mRefreshFailureCount;
        #endregion

        #region 方法
        #region 操作邮箱
        /// <summary>
        /// 刷新一次：未连接、未登录或收件箱未打开时先完成，再刷新新到的未读邮件
        /// </summary>
        public void RefreshEmailImap()
        {
            // A null setting means Connect has never been called, so there is no server to
            // reconnect to.
            if (mSetting == null)
            {
                return;
            }
            // The chain short-circuits, so a step runs only when the steps before it hold. Connect
            // builds a new, unauthenticated client and clears mInbox, which makes Authenticate and
            // OpenInbox run again after any reconnect.
            bool bSucceed = (IsImapConnected || Connect(mSetting).IsSucceed)
                && (IsAuthenticate || Authenticate(mMail, mPassword).IsSucceed)
                && (IsOpenInbox || OpenInbox())
                && RefreshNewUnread();
            mRefreshFailureCount = bSucceed ? 0 : mRefreshFailureCount + 1;
        }
        private bool mIsAuthenticateIng = false;
        /// <summary>
        /// 使用期间在后台定时刷新：失败后很快重试，之后间隔随失败次数在最小与最大间隔之间增长
        /// </summary>
        public void ThreadRefreshEmailImap()
        {
            // mIsAuthenticateIng is checked and set under the lock, so only one refresh thread
            // runs at a time; a second call while a loop is active just returns.
            lock (mInstanceLockObject)
            {
                if (mIsAuthenticateIng)
                {
                    return;
                }
                mIsAuthenticateIng = true;
            }
            IsUse = true;
            new System.Threading.Thread(() =>
            {
                while (IsUse)
                {
                    RefreshEmailImap();
                    // Count 0 gives Max(1,0)=1, so 60000 ms; count 1 gives the 1000 ms quick
                    // retry; count 3 gives 180000 ms; count 10 or more is capped at 600000 ms.
                    long lngInterval = mRefreshFailureCount == 1 ? mRefreshIntervalQuick : Math.Min(mRefreshIntervalMax, mRefreshIntervalMin * Math.Max(1, mRefreshFailureCount));
                    System.Threading.Thread.Sleep((int)lngInterval);
                }
                // Cleared only after IsUse turns false and the loop ends, so a later call can
                // start a new thread.
                mIsAuthenticateIng = false;
            }) { IsBackground = true, Name = "MCEmailImapManage" }.Start();
        }
        /// <summary>
        /// 连接服务器
        /// </summary>
        public MCServerResult Connect(MCEmailSetting mcesSetting)
        {
            MCServerResult result = new MCServerResult();
            // The setting is stored before the attempt, so a failed connect still leaves
            // RefreshEmailImap a target to retry. mInbox is cleared because the old folder belongs
            // to the previous client.
            mSetting = mcesSetting;
            mInbox = null;
            try
            {
                mClient = new ImapClient();
                mClient.Disconnected += MClient_Disconnected;
                // The server certificate is accepted only when the SSL policy check reports no
                // errors.
                mClient.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => errors == SslPolicyErrors.None;
                // EncryptionSSL uses TLS from the start of the connection; any other encryption
                // type connects with SecureSocketOptions.None, so without TLS.
                mClient.Connect(mcesSetting.ImapDomain, mcesSetting.ImapPort, mcesSetting.ImapEncryptionType == EncryptionType.EncryptionSSL ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None);
                result.IsSucceed = result.IsReturnSucceed = true;
            }
            catch (SocketException se)
            {
                // IsReturnSucceed tells a server that answered (refused or reset) apart from one
                // that could not be reached; ErrorCode keeps the numeric SocketError value.
                result.IsReturnSucceed = IsRetrunSucceed(se.SocketErrorCode);
                result.ErrorCode = (int)se.SocketErrorCode;
                result.ErrorMessage = se.Message;
            }
            catch (Exception ex)
            {
                // Any other failure leaves both IsSucceed and IsReturnSucceed false.
                result.ErrorMessage = ex.Message;
            }
            return result;
        }


        /// <summary>
        /// 服务器是否有回应（拒绝或断开连接），而不是不可达
        /// </summary>
        private bool IsRetrunSucceed(SocketError seError)
        {
            return seError == SocketError.Success || seError == SocketError.ConnectionRefused || seError == SocketError.ConnectionReset;
        }
        private void MClient_Disconnected(object sender, EventArgs e)
        {
            mInbox = null;
            Tools.Log.Info("IMAP disconnected: " + mMail);
        }

        /// <summary>
        /// 对用户名和密码验证
        /// </summary>
        public MCServerResult Authenticate(string strMail, string strPassword)
        {
            MCServerResult result = new MCServerResult();
            // The credentials are stored before the attempt, so the background refresh reuses them
            // even if this login fails.
            mMail = strMail;
            mPassword = strPassword;
            try
            {
                mClient.Authenticate(strMail, strPassword);
                result.IsSucceed = result.IsReturnSucceed = true;
            }
            catch (AuthenticationException ae)
            {
                // A rejected login still means the server answered: IsReturnSucceed is true while
                // IsSucceed stays false. Other exceptions leave both flags false.
                result.IsReturnSucceed = true;
                result.ErrorMessage = ae.Message;
            }
            catch (Exception ex)
            {
                result.ErrorMessage = ex.Message;
            }
            // Keeps this attempt's error message for the AuthenticateResult property.
            mAuthenticateResult = result.ErrorMessage;
            return result;
        }
        /// <summary>
        /// 打开收件箱
        /// </summary>
        public bool OpenInbox()
        {
            try
            {
                mInbox = mClient.Inbox;
                // Read-write access is needed because the ClearUnread methods store the Seen flag
                // on the server.
                mInbox.Open(FolderAccess.ReadWrite);
                return true;
            }
            catch (Exception ex)
            {
                // Reset so that IsOpenInbox is false and the next refresh tries to open the folder
                // again.
                mInbox = null;
                Tools.Log.Error(ex.Message);
                return false;
            }
        }
        public void Identify()
        {
            // The client identity is sent only when the server advertises the IMAP ID capability.
            if (mClient.Capabilities.HasFlag(ImapCapabilities.Id))
            {
                mClient.Identify(new ImapImplementation { Name = "MailChat", Version = AboutInfo.SOFTWARE_VERSION });
            }
        }
        private void NullProtocolLogger_LogWrite(object sender, LogContentEventArgs e)
        {
            Tools.Log.Info(e.Content);
        }
        /// <summary>
        /// Inbox message count at the last full unread read; RefreshNewUnread compares the current
        /// count against it.
        /// </summary>
        int mLatestCount = 0;
        /// <summary>
        /// 重新读取收件箱的全部未读邮件
        /// </summary>
        public bool RefreshOldUnread()
        {
            try
            {
                // Gets the UIDs of all unseen messages, then fetches their summaries.
                // GetEmailContent makes one more body fetch for each unread message.
                IList<UniqueId> uids = mInbox.Search(SearchQuery.NotSeen);
                List<MCEmailMessageSummary> listUnread = new List<MCEmailMessageSummary>();
                foreach (IMessageSummary summary in mInbox.Fetch(uids, mSummaryItemsAll | MessageSummaryItems.Envelope | MessageSummaryItems.InternalDate | MessageSummaryItems.BodyStructure))
                {
                    listUnread.Add(MCEmailMessageSummary.CreateMessageSummary((MessageSummary)summary, GetEmailContent((MessageSummary)summary)));
                }
                mLatestCount = mInbox.Count;
                // Sorted newest first by Time; the count comes from the UID search, not from the
                // list.
                UnreadMessage = listUnread.OrderByDescending(m => m.Time).ToList();
                UnreadCount = uids.Count;
                return true;
            }
            catch (Exception ex)
            {
                Tools.Log.Error(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// 新邮件到达或未读数改变时重新读取未读邮件
        /// </summary>
        public bool RefreshNewUnread()
        {
            try
            {
                // NoOp lets the server report new mail and flag changes, so mInbox.Count is
                // current before the comparison.
                mClient.NoOp();
                // Example: the count stays at 120, but another client read a message, so the
                // unseen search returns 4 against a stored 5 and a full refetch runs.
                if (mInbox.Count != mLatestCount || mInbox.Search(SearchQuery.NotSeen).Count != UnreadCount)
                {
                    return RefreshOldUnread();
                }
                return true;
            }
            catch (Exception ex)
            {
                Tools.Log.Error(ex.Message);
                return false;
            }
        }
        /// <summary>
        /// 获取文本邮件或者HMTL格式邮件的内容
        /// </summary>
        private string GetEmailContent(MessageSummary imsMessage)
        {
            // Plain text is preferred over HTML; HTML is reduced to its text by MCCommon, and a
            // message with neither part gives an empty string.
            BodyPartText part = imsMessage.TextBody ?? imsMessage.HtmlBody;
            if (part == null)
            {
                return "";
            }
            string strText = ((MimeKit.TextPart)mInbox.GetBodyPart(imsMessage.UniqueId, part)).Text;
            return part.IsHtml ? MCCommon.GetPureContentFromBodyHtml(strText) : strText;
        }
        /// <summary>
        /// 推送的新邮件
        /// </summary>
        public void AddMqttMessage(JObject joMessage)
        {
            MCEmailMessageSummary mcemsMessage = MCEmailMessageSummary.CreateMessageSummary(joMessage);
            // Pushed messages that cannot be parsed or are already read are ignored.
            if (mcemsMessage == null || !mcemsMessage.IsUnread)
            {
                return;
            }
            // Inserted at the front to keep the newest-first order used by RefreshOldUnread.
            mUnreadMessage.Insert(0, mcemsMessage);
            UnreadCount++;
        }

        #endregion

        #region 操作消息
        /// <summary>
        /// 阅读邮件：取得内容并标为已读
        /// </summary>
        public void ReadEmail(MCEmailMessageSummary mcemsMessage)
        {
            // Fetches only the body structure of this one UID; if the message is gone, the content
            // is left unchanged but the message is still marked read.
            MessageSummary summary = (MessageSummary)mInbox.Fetch(new List<UniqueId> { mcemsMessage.UniqueId }, MessageSummaryItems.UniqueId | MessageSummaryItems.BodyStructure).FirstOrDefault();
            if (summary != null)
            {
                mcemsMessage.Content = GetEmailContent(summary);
            }
            ClearUnread(mcemsMessage);
        }

        public void ClearUnread(MCEmailMessageSummary mcemsMessage)
        {
            // Marks the message Seen on the server silently, then updates the local item, the list
            // and the count.
            mInbox.AddFlags(mcemsMessage.UniqueId, MessageFlags.Seen, true);
            mcemsMessage.IsUnread = false;
            mUnreadMessage.Remove(mcemsMessage);
            // Kept at zero or above, for when the item was not counted as unread.
            UnreadCount = Math.Max(0, UnreadCount - 1);
        }
        public void ClearUnread()
        {
            // Skipped when the inbox is not open or the server does not allow a permanent Seen
            // flag.
            if (NoSupportSeenAll())
            {
                return;
            }
            // Searches the server for every unseen message, so mail missing from the local list is
            // also marked read.
            mInbox.AddFlags(mInbox.Search(SearchQuery.NotSeen), MessageFlags.Seen, true);
            foreach (MCEmailMessageSummary mcemsMessage in mUnreadMessage)
            {
                mcemsMessage.IsUnread = false;
            }
            // A new empty list is assigned so bound views receive the UnreadMessage notification.
            UnreadMessage = new List<MCEmailMessageSummary>();
            UnreadCount = 0;
        }

        /// <summary>
        /// 判断是否全部标记已读
        /// </summary>
        private bool NoSupportSeenAll()
        {
            return mInbox == null || !mInbox.PermanentFlags.HasFlag(MessageFlags.Seen);
        }
        #endregion

        #endregion
    }
}
