// Replacement of the MailChat server's push side: a client of the MQTT broker (stubs/M2Mqtt) that takes what the
// clients publish to the server (eip/email/client/receive/..., the group chat topics), writes each chat message into
// MCApiState's chat logs and sessions (a recall marks the recalled message) and hands one-to-one messages on to the
// receiver's topic eip/email/client/{uid}. The group members receive a group chat topic themselves.
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using uPLibrary.Networking.M2Mqtt;
using uPLibrary.Networking.M2Mqtt.Messages;

namespace MailChatServer
{
    /// <summary>
    /// 服务器的推送：收发MQTT消息，写入沟通记录
    /// </summary>
    public class MCApiPush
    {
        private readonly MCApiState mState;
        private MqttClient mClient;

        public MCApiPush(MCApiState state)
        {
            mState = state;
        }

        public void Start(string host, int port)
        {
            mClient = new MqttClient(host, port, false, null, null, MqttSslProtocols.None, null, null);
            mClient.MqttMsgPublishReceived += Received;
            mClient.Connect("MailChatServer-" + Guid.NewGuid().ToString("N"), null, null, false, 0, false, null, null, true, 60);
            mClient.Subscribe(new[] { "eip/email/client/receive/#", "eip/email/client/group/+/chat" }, new byte[] { 0, 0 });
        }

        private void Received(object sender, MqttMsgPublishEventArgs e)
        {
            JObject message;
            try
            {
                message = JObject.Parse(Encoding.UTF8.GetString(e.Message));
            }
            catch (JsonException)
            {
                return;
            }
            string from = (string)message["from"], to = (string)message["to"], id = (string)message["id"];
            JObject record;
            try
            {
                if ((string)message["type"] == "REPEAL")
                {
                    JObject recalled = mState.Log(mState.ChatKey(from, to)).FirstOrDefault(m => (string)m["id"] == id);
                    if (recalled != null)
                        recalled["recall"] = true;
                    record = message;
                }
                else
                {
                    record = mState.AddMessage(from, to, (int?)message["msg_type"] ?? 0, message["[text]"] ?? message["data"], id);
                    foreach (JProperty property in message.Properties().Where(p => record[p.Name] == null).ToList())
                        record[property.Name] = property.Value.DeepClone();
                }
            }
            catch (MCApiError exception)
            {
                Console.Error.WriteLine("MCApiPush: " + exception.Message);
                return;
            }
            MCApiState.User user = mState.UserByMail(to);
            if (e.Topic.StartsWith("eip/email/client/group/") || user == null)
                return;
            JObject handed = (JObject)record.DeepClone();
            handed.Remove("hidden");
            mClient.Publish("eip/email/client/" + user.Uid, Encoding.UTF8.GetBytes(handed.ToString(Formatting.None)), 0, false);
        }
    }
}
