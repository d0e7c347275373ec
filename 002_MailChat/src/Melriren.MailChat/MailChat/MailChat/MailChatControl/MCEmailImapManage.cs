using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net.Mail;
using System.Windows;
using System.Windows.Threading;
using System.Web;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using EISClient;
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

        public static MCEmailImapManage Instance
        {
            get
            {
                return null;
            }
        }

        #endregion

        public MCEmailImapManage()
        {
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
        private int mRefreshIntervalMin = 1 * 60 * 1000;
        private int mRefreshIntervalMax = 10 * 60 * 1000;
        private int mRefreshIntervalQuick = 1000;
        private bool mIsUse = false;
        public bool IsUse
        {
            get
            {
                return true;
            }
            set
            {
            }
        }
        public MCEmailSetting Setting
        {
            get
            {
                return null;
            }
        }
        public bool IsImapConnected
        {
            get
            {
                return true;
            }
        }
        public bool IsAuthenticate
        {
            get
            {
                return true;
            }
        }
        public bool IsOpenInbox
        {
            get
            {
                return true;
            }
        }

        public int UnreadCount
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }
        public List<MCEmailMessageSummary> UnreadMessage
        {
            get
            {
                return null;
            }
            set
            {
            }
        }
        private string mAuthenticateResult;
        public string AuthenticateResult
        {
            get
            {
                return null;
            }
        }
        public int RefreshIntervalMin
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }
        public int RefreshIntervalMax
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }
        public int RefreshIntervalQuick
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }
        private long mRefreshFailureCount;
        #endregion

        #region 方法
        #region 操作邮箱
        public void RefreshEmailImap()
        {
        }
        private bool mIsAuthenticateIng = false;
        public void ThreadRefreshEmailImap()
        {
        }
        /// <summary>
        /// 连接服务器
        /// </summary>
        public MCServerResult Connect(MCEmailSetting mcesSetting)
        {
            return null;
        }


        private bool IsRetrunSucceed(SocketError seError)
        {
            return true;
        }
        private void MClient_Disconnected(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 对用户名和密码验证
        /// </summary>
        public MCServerResult Authenticate(string strMail, string strPassword)
        {
            return null;
        }
        /// <summary>
        /// 打开收件箱
        /// </summary>
        public bool OpenInbox()
        {
            return true;
        }
        public void Identify()
        {
        }
        private void NullProtocolLogger_LogWrite(object sender, LogContentEventArgs e)
        {
        }
        int mLatestCount = 0;
        public bool RefreshOldUnread()
        {
            return true;
        }
        public bool RefreshNewUnread()
        {
            return true;
        }
        /// <summary>
        /// 获取文本邮件或者HMTL格式邮件的内容
        /// </summary>
        private string GetEmailContent(MessageSummary imsMessage)
        {
            return null;
        }
        public void AddMqttMessage(JObject joMessage)
        {
        }

        #endregion

        #region 操作消息
        public void ReadEmail(MCEmailMessageSummary mcemsMessage)
        {
        }

        public void ClearUnread(MCEmailMessageSummary mcemsMessage)
        {
        }
        public void ClearUnread()
        {
        }

        /// <summary>
        /// 判断是否全部标记已读
        /// </summary>
        private bool NoSupportSeenAll()
        {
            return true;
        }
        #endregion

        #endregion
    }
}
