using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Tools;

namespace MailChatControl
{
    /// <summary>
    /// 客户端状态：本客户端的标识与状态，经MQTT发到登录用户的客户端主题；收到的其它客户端的状态
    /// </summary>
    public partial class MCClientManage
    {
        private static readonly Regex CLIENT_STATE = new Regex(@"^\[sid=(.*)\]&type=(-?\d+)&\[name=(.*)\]&ip=(.*)&state=(-?\d+)&time=(-?\d+)$");

        private MCClientState mState = MCClientState.Online;
        private string mId = MCConstant.Instance._DeviceId;
        private MCClientType mType = MCClientType.PC;
        private string mName = MCConstant.Instance._DeviceName;
        private string mIp = GetLocalIp();
        private List<MCClientMail> mMails = new List<MCClientMail>();

        public bool IsConnected
        {
            get { return MCMqttManage.Instance.IsConnected; }
        }

        /// <summary>
        /// MQTT连接状态变化
        /// </summary>
        public event EventHandler IsConnectedChanged
        {
            add { MCMqttManage.Instance.IsConnectedChanged += value; }
            remove { MCMqttManage.Instance.IsConnectedChanged -= value; }
        }

        /// <summary>
        /// 登录用户的邮箱与其上在线的设备
        /// </summary>
        public List<MCClientMail> Mails
        {
            get { return mMails; }
        }

        /// <summary>
        /// 发布本客户端的状态（Base64）到登录用户的客户端主题
        /// </summary>
        public void SendClientState(string strEncoding, out uint iMQErrorCode, out string strMQError)
        {
            bool blnResult = MCMqttManage.Instance.Publish(MCMqttTopicHandle.GetMsgSubscribeTopic2(), strEncoding);
            iMQErrorCode = blnResult ? 0u : 1u;
            strMQError = blnResult ? "" : "MQTT未连接";
        }

        /// <summary>
        /// 收到的客户端状态（Base64）：其它客户端的交给 UpdateClientState
        /// </summary>
        public void ReceiveClientState(string strEncoding)
        {
            Match mState;
            try
            {
                mState = CLIENT_STATE.Match(Encoding.UTF8.GetString(Convert.FromBase64String(strEncoding)));
            }
            catch (FormatException)
            {
                return;
            }
            if (!mState.Success || mState.Groups[1].Value == mId)
            {
                return;
            }
            UpdateClientState(mState.Groups[1].Value, (MCClientType)int.Parse(mState.Groups[2].Value), mState.Groups[3].Value, mState.Groups[4].Value,
                (MCClientState)int.Parse(mState.Groups[5].Value), long.Parse(mState.Groups[6].Value));
        }

        /// <summary>
        /// 本机的IPv4地址，没有时为 127.0.0.1
        /// </summary>
        private static string GetLocalIp()
        {
            try
            {
                return Dns.GetHostAddresses(Dns.GetHostName()).Where(ip => ip.AddressFamily == AddressFamily.InterNetwork).Select(ip => ip.ToString()).FirstOrDefault() ?? "127.0.0.1";
            }
            catch (SocketException)
            {
                return "127.0.0.1";
            }
        }
    }
}
