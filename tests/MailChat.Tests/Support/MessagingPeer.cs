using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Threading;
using MailChatControl;
using MailChatServer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using uPLibrary.Networking.M2Mqtt;
using uPLibrary.Networking.M2Mqtt.Messages;
using Xunit;

namespace MailChat.Tests.Support
{
    /// <summary>
    /// The messaging tests run the program as user A (logged in, its MQTT connection started by the login) and play user
    /// B at the wire level: a second MQTT client on the fixture's broker, subscribed to B's own topic (and the topics
    /// given), keeping what arrives there; what B receives is handed to the program's MCMessageHandle by the test.
    /// </summary>
    public sealed class MessagingPeer : IDisposable
    {
        public const string MailA = "a@messaging.test";

        private readonly MqttClient mClient;
        private readonly BlockingCollection<MqttMsgPublishEventArgs> mReceived = new BlockingCollection<MqttMsgPublishEventArgs>();

        public MCApiState.User User { get; }

        public string Topic => "eip/email/client/" + User.Uid;

        public MessagingPeer(string mail, params string[] topics)
        {
            User = ServerFixture.State.UserByMail(mail) ?? ServerFixture.AddUser(mail);
            Uri push = new Uri(ServerFixture.PushAddress);
            mClient = new MqttClient(push.Host, push.Port, false, null, null, MqttSslProtocols.None, null, null);
            mClient.MqttMsgPublishReceived += (sender, e) => mReceived.Add(e);
            mClient.Connect("peer-" + Guid.NewGuid().ToString("N"), null, null, false, 0, false, null, null, true, 60);
            string[] all = new[] { Topic }.Concat(topics).ToArray();
            mClient.Subscribe(all, new byte[all.Length]);
        }

        /// <summary>
        /// Logs the program in as A (when another user is logged in) and waits for its MQTT connection
        /// </summary>
        public static MCApiState.User LoginA()
        {
            MCApiState.User a = ServerFixture.State.UserByMail(MailA) ?? ServerFixture.AddUser(MailA);
            if (Tools.MCDataSave.Instance._Uid != a.Uid)
                Assert.True(ServerFixture.Login(MailA).Success);
            Until(() => MCMqttManage.Instance.IsConnected);
            return a;
        }

        /// <summary>
        /// The next message on the topic (B's own topic by default), waiting up to 10 s
        /// </summary>
        public string Next(string topic = null)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (mReceived.TryTake(out MqttMsgPublishEventArgs e, end - DateTime.Now > TimeSpan.Zero ? end - DateTime.Now : TimeSpan.Zero))
            {
                if (e.Topic == (topic ?? Topic))
                    return Encoding.UTF8.GetString(e.Message);
            }
            throw new TimeoutException("nothing on " + (topic ?? Topic));
        }

        /// <summary>
        /// B publishes a message to the server for A, as the program does for its chats
        /// </summary>
        public void SendToA(JObject message)
        {
            Publish(MCMqttTopicHandle.GetMsgPublishTopic(User.Mail, MailA), message.ToString(Formatting.None));
        }

        public void Publish(string topic, string message)
        {
            mClient.Publish(topic, Encoding.UTF8.GetBytes(message), 0, false);
        }

        public static void Until(Func<bool> condition)
        {
            for (int i = 0; !condition(); i++)
            {
                Assert.True(i < 150, "timed out");
                Thread.Sleep(100);
            }
        }

        public void Dispose()
        {
            mClient.Disconnect();
        }
    }
}
