using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Tools;
using uPLibrary.Networking.M2Mqtt;
using uPLibrary.Networking.M2Mqtt.Messages;

namespace MailChatControl
{
    /// <summary>
    /// MQTT连接：按 MCMqttConfig 连接推送服务器，订阅登录用户的主题（消息、客户端状态与服务器给出的群主题），发布消息；
    /// 收到的消息交给 MCMessageHandle.AnalysisMessage 与所属的会话，客户端状态交给 MCClientManage
    /// </summary>
    public class MCMqttManage
    {
        private static MCMqttManage mInstance;
        private static object mInstanceLockObject = new object();
        public static MCMqttManage Instance
        {
            get
            {
                lock (mInstanceLockObject)
                {
                    if (mInstance == null)
                    {
                        mInstance = new MCMqttManage();
                    }
                }
                return mInstance;
            }
        }

        private MqttClient mClient;
        private MCMqttConfig mConfig;
        private bool mIsConnected;
        private bool mRun;
        private string mUid;
        private bool mClientManageInited;
        private object mConnectLockObject = new object();

        /// <summary>
        /// 连接状态变化，参数为 MCMqttConnectStateEventArgs
        /// </summary>
        public event EventHandler IsConnectedChanged;
        /// <summary>
        /// 收到的MQTT消息
        /// </summary>
        public event EventHandler<MCMqttMessageEventArgs> MessageReceived;

        public bool IsConnected
        {
            get { return mIsConnected; }
        }

        /// <summary>
        /// 登录后启动：客户端状态管理，在后台连接，断开后重连；登录的用户变了时先断开，按新用户的主题重连
        /// </summary>
        public void Start()
        {
            string strUid = MCUserInstance.UserInstance.GetString(MCUserInstanceTag.USER_ID);
            if (mRun && mUid != strUid)
            {
                Disconnect();
                MCMqttTopicHandle.mMsgSubscribeTopic1 = MCMqttTopicHandle.mMsgSubscribeTopic2 = null;
                MCMqttTopicHandle.mLoginMailTestTopic = MCMqttTopicHandle.mLoginMailTopic = null;
                MCMqttTopicHandle.mLoginMaiSystemTopic = MCMqttTopicHandle.mLoginDomainTopic = null;
            }
            lock (mConnectLockObject)
            {
                if (mRun)
                {
                    return;
                }
                mRun = true;
                mUid = strUid;
                mConfig = new MCMqttConfig();
                if (!mClientManageInited)
                {
                    mClientManageInited = true;
                    MCClientManage.Instance.InitClientManage();
                }
            }
            StartConnect();
        }

        private void StartConnect()
        {
            Thread thread = new Thread(() =>
            {
                while (mRun && !mIsConnected && !Connect())
                {
                    Thread.Sleep(mConfig.ContinuousFailureCount < mConfig.ContinuousFailureCountMax ? 1000 : 10000);
                }
            });
            thread.Name = "MCMqttManage.Connect";
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// 启动后连接并订阅，连接上时补收离线时的消息，结果为是否已连接
        /// </summary>
        public bool Connect()
        {
            lock (mConnectLockObject)
            {
                if (!mRun || mIsConnected)
                {
                    return mIsConnected;
                }
                try
                {
                    MqttClient mqcClient = new MqttClient(mConfig.Domain, mConfig.Port, mConfig.IsSsl, mConfig.CACert, mConfig.ClientCert, mConfig.SslProtocols,
                        mConfig.UserCertificateValidationCallback, mConfig.UserCertificateSelectionCallback);
                    mqcClient.MqttMsgPublishReceived += Client_MqttMsgPublishReceived;
                    mqcClient.ConnectionClosed += Client_ConnectionClosed;
                    byte bytCode = mqcClient.Connect(mConfig.ClientId, mConfig.UserName, mConfig.UserPassword, mConfig.WillRetain, mConfig.WillQOSLevels,
                        mConfig.WillFlag, mConfig.WillTopic, mConfig.WillMessage, mConfig.CleanSession, mConfig.KeepAlivePeriod);
                    if (bytCode != 0)
                    {
                        throw new Exception("连接被拒绝：" + bytCode);
                    }
                    mClient = mqcClient;
                    List<string> listTopics = GetTopics();
                    mqcClient.Subscribe(listTopics.ToArray(), mConfig.GetQOSLevels(listTopics.Count));
                    mConfig.ContinuousFailureCount = 0;
                    mIsConnected = true;
                }
                catch (Exception exception)
                {
                    mConfig.ContinuousFailureCount++;
                    Log.Error("MCMqttManage.Connect " + mConfig.Domain + ":" + mConfig.Port + ": " + exception.Message);
                    return false;
                }
            }
            OnIsConnectedChanged(MCMqttDisconnectCause.None);
            try
            {
                MCChatsMgr.Instance.ReceiveOfflineMessages();
            }
            catch (Exception exception)
            {
                Log.Error("MCMqttManage.ReceiveOfflineMessages: " + exception);
            }
            return true;
        }

        /// <summary>
        /// 停止：断开连接，不再重连
        /// </summary>
        public void Disconnect()
        {
            MqttClient mqcClient;
            bool blnWasConnected;
            lock (mConnectLockObject)
            {
                mRun = false;
                mqcClient = mClient;
                mClient = null;
                blnWasConnected = mIsConnected;
                mIsConnected = false;
            }
            if (mqcClient != null && mqcClient.IsConnected)
            {
                mqcClient.Disconnect();
            }
            if (blnWasConnected)
            {
                OnIsConnectedChanged(MCMqttDisconnectCause.Disconnect);
            }
        }

        /// <summary>
        /// 订阅主题，结果为是否已订阅
        /// </summary>
        public bool Subscribe(params string[] arrTopics)
        {
            MqttClient mqcClient = mClient;
            if (mqcClient == null || !mqcClient.IsConnected)
            {
                return false;
            }
            mqcClient.Subscribe(arrTopics, mConfig.GetQOSLevels(arrTopics.Length));
            return true;
        }

        /// <summary>
        /// 订阅群的聊天与成员主题
        /// </summary>
        public void SubscribeGroup(MCAccount mcaAccount, string strGroupId)
        {
            Subscribe(MCMqttTopicHandle.GetGroupChatTopic(strGroupId), MCMqttTopicHandle.GetGroupSystemTopic(strGroupId));
        }

        /// <summary>
        /// 发布消息（UTF-8），结果为是否发出
        /// </summary>
        public bool Publish(string strTopic, string strMessage)
        {
            MqttClient mqcClient = mClient;
            if (mqcClient == null || !mqcClient.IsConnected)
            {
                return false;
            }
            try
            {
                mqcClient.Publish(strTopic, Encoding.UTF8.GetBytes(strMessage), mConfig.QOSLevels, mConfig.Retain);
                return true;
            }
            catch (Exception exception)
            {
                Log.Error("MCMqttManage.Publish " + strTopic + ": " + exception.Message);
                return false;
            }
        }

        /// <summary>
        /// 登录用户的主题：消息、客户端状态与服务器给出的（含所在的群）
        /// </summary>
        private List<string> GetTopics()
        {
            List<string> listTopics = new List<string> { MCMqttTopicHandle.GetMsgSubscribeTopic1(), MCMqttTopicHandle.GetMsgSubscribeTopic2() };
            MCServerResult<List<string>> mcsrTopics = MCServer.Instance.ChatTopic();
            if (mcsrTopics.isSucceed && mcsrTopics.obj != null)
            {
                listTopics.AddRange(mcsrTopics.obj);
            }
            return listTopics.Where(strTopic => strTopic != null).Distinct().ToList();
        }

        private void OnIsConnectedChanged(MCMqttDisconnectCause mdcCause)
        {
            IsConnectedChanged?.Invoke(this, new MCMqttConnectStateEventArgs(mIsConnected, mdcCause));
        }

        private void Client_ConnectionClosed(object sender, EventArgs e)
        {
            lock (mConnectLockObject)
            {
                if (sender != mClient)
                {
                    return;
                }
                mClient = null;
                mIsConnected = false;
            }
            OnIsConnectedChanged(MCMqttDisconnectCause.ConnectionClosed);
            if (mRun)
            {
                StartConnect();
            }
        }

        private void Client_MqttMsgPublishReceived(object sender, MqttMsgPublishEventArgs e)
        {
            try
            {
                string strMessage = Encoding.UTF8.GetString(e.Message);
                MCMqttMessage mcmMessage = new MCMqttMessage();
                mcmMessage.Topic = e.Topic;
                mcmMessage.Type = MCMqttMessageType.Subscribe;
                mcmMessage.State = MCMqttMessageState.Subscribe;
                mcmMessage.Message = e.Message;
                mcmMessage.StringMessage = strMessage;
                MessageReceived?.Invoke(this, new MCMqttMessageEventArgs(mcmMessage));
                if (e.Topic == MCMqttTopicHandle.GetMsgSubscribeTopic2())
                {
                    MCClientManage.Instance.ReceiveClientState(strMessage);
                    return;
                }
                JObject joMessage = MCConvert.JsonToJObject(strMessage);
                MCMessage msg = joMessage == null ? null : MCMessageHandle.AnalysisMessage(joMessage, -1);
                if (msg != null)
                {
                    MCChatsMgr.Instance.Receive(msg);
                }
            }
            catch (Exception exception)
            {
                Log.Error("MCMqttManage " + e.Topic + ": " + exception);
            }
        }
    }
}
