using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MailChatControl;
using MimeKit;
using Newtonsoft.Json;

namespace MailChat
{
    /// <summary>
    /// 消息服务（MQTT，MCMqttManage）：连接状态与发送框用到的发送
    /// </summary>
    public class CloudMessageService : NotifyPropertyClass
    {
        private static CloudMessageService mInstance;
        private static object mInstanceLockObject = new object();
        public static CloudMessageService Instance
        {
            get
            {
                lock (mInstanceLockObject)
                {
                    if (mInstance == null)
                    {
                        mInstance = new CloudMessageService();
                    }
                }
                return mInstance;
            }
        }

        public static CloudMessageService GetInstance()
        {
            return Instance;
        }

        private CloudMessageService()
        {
            MCMqttManage.Instance.IsConnectedChanged += (sender, e) => OnPropertyChanged("IsConnected");
        }

        public bool IsConnected
        {
            get { return MCMqttManage.Instance.IsConnected; }
        }

        public event EventHandler IsConnectedChanged
        {
            add { MCMqttManage.Instance.IsConnectedChanged += value; }
            remove { MCMqttManage.Instance.IsConnectedChanged -= value; }
        }

        /// <summary>
        /// 登录的用户与当前的联系人（为同一邮箱）
        /// </summary>
        public CloudContact CurrUser
        {
            get { return new CloudContact { Email = MailboxAddress.Parse(MCAccount.Default.Id) }; }
        }

        public CloudContact CurrContact
        {
            get { return CurrUser; }
        }

        /// <summary>
        /// 命令发给对方（默认为自己的其他设备）
        /// </summary>
        public void SendCMD(string strCmd, MailboxAddress maTo = null)
        {
            MCMqttManage.Instance.Publish(MCMqttTopicHandle.GetMsgPublishTopic(MCAccount.Default.Id, (maTo ?? CurrUser.Email).Address), strCmd);
        }

        public void SendChat(string strText)
        {
            SendCMD(strText);
        }

        /// <summary>
        /// 重新连接
        /// </summary>
        public void SyncTokenTimer()
        {
            MCMqttManage.Instance.Start();
        }

        public void SendMessageStore(MessageStore msStore)
        {
            SendCMD(msStore.Text, MailboxAddress.Parse(msStore.To));
        }

        public void UpdateChat(CloudChat ccChat)
        {
            ccChat.Notifying();
        }

        /// <summary>
        /// 抖动这些联系人的窗口
        /// </summary>
        public void SendJitter(List<CloudContact> listContacts)
        {
            foreach (CloudContact ccContact in listContacts)
            {
                MCChat mccChat = MCChatsMgr.Instance.GetChat(ccContact.Email.Address);
                mccChat?.PublishMessageAsync(MCMessageJitter.CreatePublish(mccChat));
            }
        }

        public CloudMessage MGetCloudMessage(string strMessageId, bool blnRemote)
        {
            MCMessage msg = MCMessage.FromId(strMessageId);
            return new CloudMessage { Sender = new CloudContact { Name = msg?.Name }, Text = msg?.ToAbstract() };
        }
    }

    public class CloudContact
    {
        public MailboxAddress Email { get; set; }
        public string Name { get; set; }
        public EMessageNoDisturbingType MessageNoDisturbingType { get; set; }
    }

    public class CloudMessage
    {
        public CloudContact Sender { get; set; }
        public string Text { get; set; }
    }

    public enum EMessageNoDisturbingType
    {
        None,
        All
    }

    /// <summary>
    /// 云会话：联系人、引用与免打扰
    /// </summary>
    public class CloudChat : MCChat
    {
        public List<CloudContact> Contacts { get; } = new List<CloudContact>();
        public string QuoteMessageId { get; set; }
        public string MessageBoxColor { get; set; }
        public bool IsSelectedContact { get; set; }
    }

    /// <summary>
    /// 群成员列表（tbnMemberList 切换显示）
    /// </summary>
    public class MemberList : UserControl
    {
        public ToggleButton tbnMemberList = new ToggleButton();
    }

    /// <summary>
    /// 离线发送的消息：存为文件，再读出发送
    /// </summary>
    public class MessageStore
    {
        public string From { get; set; }
        public string To { get; set; }
        public string Text { get; set; }

        public static MessageStore OfflineMessageSendReader(string strPath)
        {
            return JsonConvert.DeserializeObject<MessageStore>(File.ReadAllText(strPath));
        }

        public static string OfflineMessageSendWrite(string strFrom, string strTo)
        {
            string strPath = Path.Combine(AppConfig.UserProfile, "Offline", Guid.NewGuid().ToString("N") + ".json");
            Directory.CreateDirectory(Path.GetDirectoryName(strPath));
            File.WriteAllText(strPath, JsonConvert.SerializeObject(new MessageStore { From = strFrom, To = strTo, Text = "" }));
            return strPath;
        }
    }
}
