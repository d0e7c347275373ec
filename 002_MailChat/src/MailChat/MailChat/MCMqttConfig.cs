/*
 * Holds the MQTT connection settings a client needs: broker host and port, SSL use and certificate
 * callbacks, client id, credentials, will options, session, keep-alive, QoS and retain. The
 * constructor fills them at once through InitMqtt from the configured push address and the current
 * user. Every setter except Type and the failure counters is private, so the values stay fixed
 * afterwards. When the address uses the ssl scheme, the server certificate goes through
 * MCMqttConfig_RemoteCertificateValidationCallback and no client certificate is offered.
 * GetQOSLevels expands the single QoS value into a per-topic array.
 */
using MailChatControl.MQOss;
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using uPLibrary.Networking.M2Mqtt;
using uPLibrary.Networking.M2Mqtt.Messages;

namespace MailChatControl
{
    /// <summary>
    /// MCMqttConfig 实体类
    /// </summary>
    class MCMqttConfig
    {
        /// <summary>
        /// 类型
        /// </summary>
        private MQMqttConfigType mType = MQMqttConfigType.MQMqttConfigTypeNone;
        /// <summary>
        /// 计数
        /// </summary>
        public int mContinuousFailureCount;
        /// <summary>
        /// 计数
        /// </summary>
        public int mContinuousFailureCountMax;
        /// <summary>
        /// 域名
        /// </summary>
        private string mDomain;
        /// <summary>
        /// 端口
        /// </summary>
        private int mPort = 0;
        /// <summary>
        /// 是否使用Ssl
        /// </summary>
        private bool mIsSsl = false;
        /// <summary>
        /// 证书
        /// </summary>
        private X509Certificate mCACert = null;

        private X509Certificate mClientCert = null;

        private MqttSslProtocols mSslProtocols = MqttSslProtocols.None;

        /// <summary>
        /// Set only for SSL addresses and stays null for plain tcp.
        /// </summary>
        private RemoteCertificateValidationCallback mUserCertificateValidationCallback = null;

        private LocalCertificateSelectionCallback mUserCertificateSelectionCallback = null;
        /// <summary>
        /// ID
        /// </summary>
        private string mClientId = null;

        private string mUserName = null;

        private string mUserPassword = null;

        /// <summary>
        /// The will fields keep these defaults because InitMqtt does not set them, so WillFlag
        /// stays false and no will message is configured.
        /// </summary>
        private bool mWillRetain = false;

        private byte mWillQOSLevels = MqttMsgBase.QOS_LEVEL_AT_MOST_ONCE;

        private bool mWillFlag = false;

        private string mWillTopic = null;

        private string mWillMessage = null;
        /// <summary>
        /// Session
        /// </summary>
        private bool mCleanSession = true;

        /// <summary>
        /// Keep-alive stays at the library default, since InitMqtt leaves it alone.
        /// </summary>
        private ushort mKeepAlivePeriod = MqttSettings.MQTT_DEFAULT_KEEP_ALIVE;

        private byte mQOSLevels = MqttMsgBase.QOS_LEVEL_AT_MOST_ONCE;

        /// <summary>
        /// Defaults to true, but InitMqtt sets it to false, so published messages are not retained.
        /// </summary>
        private bool mRetain = true;

        /// <summary>
        /// 类型
        /// </summary>
        public MQMqttConfigType Type
        {
            get { return mType; }
            set { mType = value; }
        }
        /// <summary>
        /// 计数
        /// </summary>
        public int ContinuousFailureCountMax
        {
            get { return mContinuousFailureCountMax; }
            set { mContinuousFailureCountMax = value; }
        }
        /// <summary>
        /// 计数
        /// </summary>
        public int ContinuousFailureCount
        {
            get { return mContinuousFailureCount; }
            set { mContinuousFailureCount = value; }
        }
        /// <summary>
        /// 域名
        /// </summary>
        public string Domain
        {
            get { return mDomain; }
            private set { mDomain = value; }
        }
        /// <summary>
        /// 端口
        /// </summary>
        public int Port
        {
            get { return mPort; }
            private set { mPort = value; }
        }
        /// <summary>
        /// Ssl
        /// </summary>
        public bool IsSsl
        {
            get { return mIsSsl; }
            private set { mIsSsl = value; }
        }
        /// <summary>
        /// 证书
        /// </summary>
        public X509Certificate CACert
        {
            get { return mCACert; }
            private set { mCACert = value; }
        }

        public X509Certificate ClientCert
        {
            get { return mClientCert; }
            private set { mClientCert = value; }
        }

        public MqttSslProtocols SslProtocols
        {
            get { return mSslProtocols; }
            private set { mSslProtocols = value; }
        }

        public RemoteCertificateValidationCallback UserCertificateValidationCallback
        {
            get { return mUserCertificateValidationCallback; }
            private set { mUserCertificateValidationCallback = value; }
        }

        public LocalCertificateSelectionCallback UserCertificateSelectionCallback
        {
            get { return mUserCertificateSelectionCallback; }
            private set { mUserCertificateSelectionCallback = value; }
        }
        /// <summary>
        /// 客户端ID
        /// </summary>
        public string ClientId
        {
            get { return mClientId; }
            private set { mClientId = value; }
        }
        /// <summary>
        /// 帐号
        /// </summary>
        public string UserName
        {
            get { return mUserName; }
            private set { mUserName = value; }
        }
        /// <summary>
        /// 密码
        /// </summary>
        public string UserPassword
        {
            get { return mUserPassword; }
            private set { mUserPassword = value; }
        }

        public bool WillRetain
        {
            get { return mWillRetain; }
            private set { mWillRetain = value; }
        }

        public byte WillQOSLevels
        {
            get { return mWillQOSLevels; }
            private set { mWillQOSLevels = value; }
        }

        public bool WillFlag
        {
            get { return mWillFlag; }
            private set { mWillFlag = value; }
        }

        public string WillTopic
        {
            get { return mWillTopic; }
            private set { mWillTopic = value; }
        }

        public string WillMessage
        {
            get { return mWillMessage; }
            private set { mWillMessage = value; }
        }
        /// <summary>
        /// Session
        /// </summary>
        public bool CleanSession
        {
            get { return mCleanSession; }
            private set { mCleanSession = value; }
        }
        /// <summary>
        /// 时长
        /// </summary>
        public ushort KeepAlivePeriod
        {
            get { return mKeepAlivePeriod; }
            private set { mKeepAlivePeriod = value; }
        }
        /// <summary>
        /// 服务质量
        /// </summary>
        public byte QOSLevels
        {
            get { return mQOSLevels; }
            private set { mQOSLevels = value; }
        }

        public bool Retain
        {
            get { return mRetain; }
            private set { mRetain = value; }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public MCMqttConfig()
        {
            // Reads the push address and the current user's id and name here, so the settings
            // reflect whichever user is set when the object is built.
            InitMqtt();
        }
        /// <summary>
        /// 初始化EMqtt
        /// </summary>
        private void InitCustomEMqtt()
        {

        }
        /// <summary>
        /// 初始化Mqtt：Server.txt 的推送地址（tcp://主机:端口，ssl:// 时用SSL；没有时为内置的地址），
        /// 登录用户的客户端id、帐号与令牌，消息不保留
        /// </summary>
        private void InitMqtt()
        {
            // A null PUSH_DOMAIN falls back to a built-in tcp address, and a malformed string
            // makes the Uri constructor throw.
            Uri uriPush = new Uri(MCServer.PUSH_DOMAIN ?? "tcp://push.server.example:11883");
            string strUid = MCUserInstance.UserInstance.GetString(MCUserInstanceTag.USER_ID);
            mType = MQMqttConfigType.MQMqttConfigTypeMqtt;
            mDomain = uriPush.Host;
            // Only the scheme ssl turns SSL on (Uri gives the scheme in lower case), and any other
            // scheme means a plain connection.
            mIsSsl = uriPush.Scheme == "ssl";
            mPort = uriPush.Port > 0 ? uriPush.Port : (mIsSsl ? 8883 : 1883);
            // The validation callback is set only for SSL, and the selection callback returns
            // null, so no client certificate is sent.
            if (mIsSsl)
            {
                mUserCertificateValidationCallback = MCMqttConfig_RemoteCertificateValidationCallback;
                mUserCertificateSelectionCallback = MCMqttConfig_LocalCertificateSelectionCallbackNull;
            }
            // The client id joins the fixed prefix, the device id and the user id with
            // underscores.
            mClientId = "MailChat_" + Tools.MCConstant.Instance._DeviceId + "_" + strUid;
            mUserName = MCUserInstance.UserInstance.GetString(MCUserInstanceTag.USER_NAME);
            // The password is the same user id string used in the client id.
            mUserPassword = strUid;
            mRetain = false;
            // Maximum for the consecutive-failure counter, which this class only stores.
            mContinuousFailureCountMax = 3;
        }
        /// <summary>
        /// 初始化阿里云OSS Mqtt
        /// </summary>
        private void InitAliyun()
        {
        }
        /// <summary>
        /// 初始化EMqtt
        /// </summary>
        private void InitEMqttNoSsl()
        {
        }
        /// <summary>
        /// 初始化EMqtt
        /// </summary>
        private void InitEMqtt()
        {
        }

        /// <summary>
        /// 获取服务质量等级
        /// </summary>
        public byte[] GetQOSLevels(int inLenght)
        {
            // Returns an array of inLenght copies of the single configured QoS byte. With the
            // default at-most-once level, 3 gives three zeros and 0 gives an empty array, while a
            // negative length throws OverflowException.
            byte[] arQOSLevels = new byte[inLenght];
            for (int i = 0; i < inLenght; i++)
            {
                arQOSLevels[i] = mQOSLevels;
            }
            return arQOSLevels;
        }

        public bool MCMqttConfig_RemoteCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // A certificate with no policy errors is accepted as is.
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }
            // The CA check runs only when chain errors are the sole problem and both a CA
            // certificate and a server certificate exist. Any other error, alone or combined with
            // chain errors, is rejected.
            if (sslPolicyErrors != SslPolicyErrors.RemoteCertificateChainErrors || mCACert == null || certificate == null)
            {
                return false;
            }
            X509Certificate2 caCert = new X509Certificate2(mCACert);
            X509Chain caChain = new X509Chain();
            // The chain is rebuilt with the CA added as an extra store, unknown roots allowed and
            // revocation not checked, so it can end at a CA the system does not itself trust.
            caChain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            caChain.ChainPolicy.VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority;
            caChain.ChainPolicy.ExtraStore.Add(caCert);
            if (!caChain.Build(new X509Certificate2(certificate)))
            {
                return false;
            }
            // The last chain element is the root, and the certificate passes only if that root has
            // the CA's thumbprint, compared ignoring case.
            X509Certificate2 root = caChain.ChainElements[caChain.ChainElements.Count - 1].Certificate;
            return string.Equals(root.Thumbprint, caCert.Thumbprint, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Both selection callbacks return null, so no client certificate is offered; InitMqtt
        /// wires up the one ending in Null.
        /// </summary>
        public X509Certificate MCMqttConfig_LocalCertificateSelectionCallback(object sender, string targetHost, X509CertificateCollection localCertificates, X509Certificate remoteCertificate, string[] acceptableIssuers)
        {
            return null;
        }

        public X509Certificate MCMqttConfig_LocalCertificateSelectionCallbackNull(object sender, string targetHost, X509CertificateCollection localCertificates, X509Certificate remoteCertificate, string[] acceptableIssuers)
        {
            return null;
        }
    }
}
