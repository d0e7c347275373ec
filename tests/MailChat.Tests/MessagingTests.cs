using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MailChat.Tests.Support;
using MailChatControl;
using MailChatServer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MailChat.Tests
{
    [Collection(ServerFixture.Collection)]
    public class MessagingTests
    {
        private readonly MCApiState.User mA = MessagingPeer.LoginA();

        [Fact]
        public void MessageTextIsWrappedUnderItsTypeName()
        {
            JObject jo = JObject.Parse(MCMessageTypeHandle.MCMessageToString(MCMessageType.ChatText, "你好"));

            Assert.Equal("你好", (string)jo["ChatText"]);
        }

        [Fact]
        public async Task TextSentByAIsBuiltByBWithSenderTextAndTime()
        {
            using (MessagingPeer b = new MessagingPeer("b-text@messaging.test"))
            {
                MCChat chat = MCChatsMgr.Instance.GetChat(b.User.Mail);
                MCMessageText sent = MCMessageText.CreatePublish(chat, "你好，B");

                Assert.True(await chat.PublishMessageAsync(sent));
                MCMessage received = MCMessageHandle.AnalysisMessage(JObject.Parse(b.Next()), -1);

                MCMessageText text = Assert.IsType<MCMessageText>(received);
                Assert.Equal(sent.MessageId, text.MessageId);
                Assert.Equal(MessagingPeer.MailA, text.From);
                Assert.Equal("你好，B", text.Text);
                Assert.InRange(text.mTime, sent.mTime - 60000, sent.mTime + 60000);
            }
        }

        [Fact]
        public void TextAndLinkOnASubscribedTopicReachTheChatAndTheLocalStore()
        {
            using (MessagingPeer b = new MessagingPeer("b-receive@messaging.test"))
            {
                JObject message = Text(b, "来自B");
                JObject link = Text(b, null);
                link.Remove("[text]");
                link["type"] = "ChatLink";
                link["msg_type"] = (int)MCMessageType.ChatLink;
                link["data"] = new JObject { ["title"] = "周报", ["content"] = "本周进展", ["url"] = "https://www.example.com/report" };

                b.SendToA(message);
                b.SendToA(link);
                MCChat chat = MCChatsMgr.Instance.GetChat(b.User.Mail);
                MessagingPeer.Until(() => MCChatLocalMgr.Instance.SelectByMessageId((string)link["id"]) != null);

                MCMessageText received = Assert.IsType<MCMessageText>(chat.Messages.Search(m => m.MessageId == (string)message["id"]));
                Assert.Equal("来自B", received.Text);
                Assert.Equal(b.User.Mail, received.From);
                Assert.True(chat.IsUnread);
                Assert.Equal("来自B", Assert.IsType<MCMessageText>(MCChatLocalMgr.Instance.SelectByMessageId((string)message["id"])).Text);
                MCMessageLink receivedLink = Assert.IsType<MCMessageLink>(chat.Messages.Search(m => m.MessageId == (string)link["id"]));
                Assert.Equal(MCMessage.MessageTypeEnum.Link, receivedLink.MessageType);
                Assert.Equal(new[] { "周报", "本周进展", "https://www.example.com/report" }, new[] { receivedLink.Title, receivedLink.Content, receivedLink.Url });
                Assert.Equal("周报", Assert.IsType<MCMessageLink>(MCChatLocalMgr.Instance.SelectByMessageId((string)link["id"])).Title);
            }
        }

        [Fact]
        public void RecallReachesTheReceiverAndMarksTheMessage()
        {
            using (MessagingPeer b = new MessagingPeer("b-recall@messaging.test"))
            {
                JObject message = Text(b, "撤回我");
                string id = (string)message["id"];
                MCChat chat = MCChatsMgr.Instance.GetChat(b.User.Mail);
                b.SendToA(message);
                MessagingPeer.Until(() => chat.Messages.Search(m => m.MessageId == id) != null);

                b.SendToA(new JObject { ["type"] = "REPEAL", ["id"] = id, ["from"] = b.User.Mail, ["to"] = MessagingPeer.MailA });
                MessagingPeer.Until(() => chat.Messages.Search(m => m.MessageId == id).IsRepeal);

                Assert.Contains(chat.Messages, m => m is MCMessageRepeal && m.Content.EndsWith("撤回了一条消息"));
                Assert.True(MCChatLocalMgr.Instance.SelectByMessageId(id).IsRepeal);
                Assert.True((bool)ServerFixture.State.Log(ServerFixture.State.ChatKey(b.User.Mail, MessagingPeer.MailA)).Single(m => (string)m["id"] == id)["recall"]);
            }
        }

        [Fact]
        public void FileMessageRecalledByItsSenderIsMarkedOnTheServerAndPublishedToTheChatThenDeleteRemovesIt()
        {
            using (MessagingPeer b = new MessagingPeer("b-own-recall@messaging.test"))
            {
                MCChat chat = MCChatsMgr.Instance.GetChat(b.User.Mail);
                MCMessageFile sent = MCMessageFile.CreatePublish(chat, NetDiskSupport.TempFile("说错了-" + Guid.NewGuid().ToString("N") + ".txt", new byte[] { 1 }));
                sent.UploadFile();
                JObject received = JObject.Parse(b.Next());
                Assert.Equal(sent.MessageId, (string)received["id"]);

                Assert.True(sent.CanRepeal);
                chat.RepealMessage(sent);
                JObject published = JObject.Parse(b.Next());

                Assert.True(sent.IsRepeal);
                Assert.Equal("REPEAL", (string)published["type"]);
                Assert.Equal(sent.MessageId, (string)published["id"]);
                Assert.True((bool)ServerFixture.State.Log(ServerFixture.State.ChatKey(b.User.Mail, MessagingPeer.MailA)).Single(m => (string)m["id"] == sent.MessageId)["recall"]);
                Assert.False(MCServer.Instance.ChatRecall(chat.Type, chat.to, "no-such-message").isSucceed);
                Assert.False(MCServer.Instance.ChatDeleteMessage(chat.to, sent.MessageId).isSucceed);
                chat.DeleteMessage(sent);
                Assert.DoesNotContain(chat.Messages, m => m.MessageId == sent.MessageId);
                Assert.Null(MCChatLocalMgr.Instance.SelectByMessageId(sent.MessageId));
                Assert.True(MCChatsMgr.Instance.GetChatHistory(chat, -1, 10, false, out List<MCMessage> log));
                Assert.DoesNotContain(log, m => m.MessageId == sent.MessageId);
            }
        }

        [Fact]
        public async Task TextSentWithoutConnectionIsKeptAsFailedAndOneReceivedMeanwhileArrivesAtReconnect()
        {
            using (MessagingPeer b = new MessagingPeer("b-offline@messaging.test"))
            {
                MCChat chat = MCChatsMgr.Instance.GetChat(b.User.Mail);
                MCMessageText sent = MCMessageText.CreatePublish(chat, "没有连接");
                JObject offline = Text(b, "离线时发来");
                MCMqttManage.Instance.Disconnect();
                try
                {
                    Assert.False(await chat.PublishMessageAsync(sent));
                    b.SendToA(offline);
                    MessagingPeer.Until(() => ServerFixture.State.UserByMail(MessagingPeer.MailA).Sessions.TryGetValue(b.User.Mail, out JObject session) && (int)session["unread"] > 0);
                }
                finally
                {
                    MCMqttManage.Instance.Start();
                }

                Assert.Equal(MCMqttMessageState.Failed, sent.State);
                Assert.True(MCMessageHandle.TryGetChatLocalFailureMessages(chat, 0, long.MaxValue, 10, out List<MCMessage> failed));
                Assert.Equal(sent.MessageId, failed.Single().MessageId);
                MessagingPeer.Until(() => MCChatLocalMgr.Instance.SelectByMessageId((string)offline["id"]) != null);
                Assert.Equal("离线时发来", Assert.IsType<MCMessageText>(chat.Messages.Search(m => m.MessageId == (string)offline["id"])).Text);
            }
        }

        [Fact]
        public async Task HintShakeShowHintAndFeedBackRoundTrip()
        {
            using (MessagingPeer b = new MessagingPeer("b-hint@messaging.test"))
            {
                MCChat chat = MCChatsMgr.Instance.GetChat(b.User.Mail);

                MCMessageHint sentHint = MCMessageHint.CreatePublish(chat, "请查收邮件");
                Assert.True(await chat.PublishMessageAsync(sentHint));
                MCMessage hint = MCMessageHandle.AnalysisMessage(JObject.Parse(b.Next()), -1);
                Assert.True(await chat.PublishMessageAsync(MCMessageJitter.CreatePublish(chat)));
                MCMessage shake = MCMessageHandle.AnalysisMessage(JObject.Parse(b.Next()), -1);
                MCMessageShowHint sentShowHint = MCMessageShowHint.CreatePublish(chat, "只显示一次");
                Assert.True(await chat.PublishMessageAsync(sentShowHint));
                MCMessage showHint = MCMessageHandle.AnalysisMessage(JObject.Parse(b.Next()), -1);
                Assert.True(await chat.PublishMessageAsync(MCMessageFeedBack.CreatePublish(chat)));
                MCMessage feedBack = MCMessageHandle.AnalysisMessage(JObject.Parse(b.Next()), -1);

                Assert.Equal("请查收邮件", Assert.IsType<MCMessageHint>(hint).Hint);
                Assert.Equal(MCMessageType.HINT, hint.MessageType);
                Assert.Equal(MessagingPeer.MailA, hint.From);
                Assert.Equal("j", Assert.IsType<MCMessageJitter>(shake).Jitter);
                Assert.Equal(MessagingPeer.MailA, shake.From);
                Assert.Equal("只显示一次", Assert.IsType<MCMessageShowHint>(showHint).Hint);
                Assert.Equal(MessagingPeer.MailA, Assert.IsType<MCMessageFeedBack>(feedBack).From);

                sentHint.Retry();
                Assert.Equal("请查收邮件", Assert.IsType<MCMessageHint>(MCMessageHandle.AnalysisMessage(JObject.Parse(b.Next()), -1)).Hint);
                sentShowHint.Retry();
                Assert.Equal("只显示一次", Assert.IsType<MCMessageShowHint>(MCMessageHandle.AnalysisMessage(JObject.Parse(b.Next()), -1)).Hint);
            }
        }

        [Fact]
        public async Task ChatLogComesBackFromTheServerAndThenFromTheLocalStore()
        {
            using (MessagingPeer b = new MessagingPeer("b-log@messaging.test"))
            {
                MCChat chat = MCChatsMgr.Instance.GetChat(b.User.Mail);
                List<string> ids = new List<string>();
                foreach (string text in new[] { "第一条", "第二条" })
                {
                    MCMessageText sent = MCMessageText.CreatePublish(chat, text);
                    Assert.True(await chat.PublishMessageAsync(sent));
                    b.Next();
                    ids.Add(sent.MessageId);
                    MCChatLocalMgr.Instance.DeleteChatMessage(sent.MessageId);
                    Thread.Sleep(20);
                }

                Assert.True(MCMessageHandle.TryGetChatLatestServerMessages(chat, 10, out List<MCMessage> fromServer));
                Assert.True(MCMessageHandle.TryGetChatLatestLocalBlock(chat, 10, out List<MCMessage> fromLocal));
                MCServerResult<JArray> stats = MCServer.Instance.ChatLogStats(chat, MCMessageType.ChatText);
                MCServerResult<JObject> single = MCServer.Instance.ChatGetSingleMessage(0, chat.to, ids[0]);
                MCServerResult history = MCServer.Instance.ChatCreateHostory(chat.to, "两条", ids);

                Assert.Equal(new[] { "第二条", "第一条" }, fromServer.Take(2).Select(m => ((MCMessageText)m).Text));
                Assert.Equal(ids.AsEnumerable().Reverse(), fromLocal.Select(m => m.MessageId));
                Assert.All(fromLocal, m => Assert.Equal(MessagingPeer.MailA, m.From));
                Assert.Equal(2, (int)stats.obj.Single()["count"]);
                Assert.Equal("第一条", (string)single.obj["[text]"]);
                Assert.True(MCServer.Instance.ChatGetHistory(history.result).isSucceed);
                Assert.False(MCServer.Instance.ChatGetHistory("no-such-history").isSucceed);
            }
        }

        [Fact]
        public async Task SessionsListSetTopAndDelete()
        {
            using (MessagingPeer b = new MessagingPeer("b-session@messaging.test"))
            {
                MCChat chat = MCChatsMgr.Instance.GetChat(b.User.Mail);
                Assert.True(await chat.PublishMessageAsync(MCMessageText.CreatePublish(chat, "会话")));
                b.Next();

                Assert.True(MCServer.Instance.ChatSetTop(chat.Type, chat.to, true).isSucceed);
                JArray chats = (JArray)MCServer.Instance.ChatGetChats(0).obj["chats"];
                chat.SaveReadLog(true);
                Assert.True(MCServer.Instance.ChatDelete(chat.Type, chat.to).isSucceed);
                JArray after = (JArray)MCServer.Instance.ChatGetChats(0).obj["chats"];

                Assert.Equal(b.User.Mail, (string)chats.First()["id"]);
                Assert.True((bool)chats.First()["top"]);
                Assert.Equal("会话", (string)chats.First()["last"]["[text]"]);
                Assert.DoesNotContain(after, c => (string)c["id"] == b.User.Mail);
                Assert.False(chat.IsUnread);
            }
        }

        [Fact]
        public void PresenceOfAReachesItsOtherClientsAndTheirsReachesAAndIsKept()
        {
            string clientTopic = "eip/email/client/" + mA.Uid + "/client";
            using (MessagingPeer b = new MessagingPeer("b-presence@messaging.test", clientTopic))
            {
                string state = "[sid=phone-of-a]&type=" + (int)MCClientType.Phone + "&[name=phone]&ip=10.0.0.2&state=" + (int)MCClientState.Busy + "&time=30000";
                b.Publish(clientTopic, Convert.ToBase64String(Encoding.UTF8.GetBytes(state)));
                MessagingPeer.Until(() => MCClientManage.Instance.Clients.Any(c => c.Id == "phone-of-a"));
                string own;
                do
                {
                    own = Encoding.UTF8.GetString(Convert.FromBase64String(b.Next(clientTopic)));
                }
                while (own.StartsWith("[sid=phone-of-a]"));

                MCClient phone = MCClientManage.Instance.Clients.Single(c => c.Id == "phone-of-a");
                MessagingPeer.Until(() => phone.mTime < Tools.TimeStampHelper.Client_State_Temp_Wait);
                Assert.Equal(MCClientState.Busy, phone.State);
                Assert.Equal(MCClientType.Phone, phone.Type);
                Assert.Equal("10.0.0.2", phone.Ip);
                Assert.StartsWith("[sid=" + Tools.MCConstant.Instance._DeviceId + "]&type=" + (int)MCClientType.PC, own);
                Assert.Contains("&state=" + (int)MCClientState.Online + "&", own);

                string pc = "[sid=pc-of-a]&type=" + (int)MCClientType.PC + "&[name=pc]&ip=10.0.0.3&state=" + (int)MCClientState.Client_On_Line + "&time=30000";
                b.Publish(clientTopic, Convert.ToBase64String(Encoding.UTF8.GetBytes(pc)));
                MessagingPeer.Until(() => MCClientManage.Instance.Clients.Any(c => c.Id == "pc-of-a" && c.mTime < Tools.TimeStampHelper.Client_State_Online_Wait));
                Assert.Equal(MCClientState.Client_On_Line, MCClientManage.Instance.Clients.Single(c => c.Id == "pc-of-a").State);
            }
        }

        /// <summary>
        /// A text message as B's program would publish it to A
        /// </summary>
        private static JObject Text(MessagingPeer b, string text)
        {
            return new JObject
            {
                ["id"] = Guid.NewGuid().ToString("N"), ["type"] = "ChatText", ["msg_type"] = (int)MCMessageType.ChatText, ["from"] = b.User.Mail,
                ["to"] = MessagingPeer.MailA, ["chat_type"] = 0, ["time"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["[text]"] = text,
            };
        }
    }
}
