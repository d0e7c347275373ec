using System;
using System.Collections.Generic;
using System.Linq;
using MailChat.Tests.Support;
using MailChatControl;
using MailChatServer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MailChat.Tests
{
    /// <summary>
    /// Group jobs through MCGroupManage as user A (logged in, MQTT connected); user B is a raw MQTT client on the group
    /// chat topics (MessagingPeer) that sees the events A publishes and publishes events A receives.
    /// </summary>
    [Collection(ServerFixture.Collection)]
    public class GroupsTests
    {
        private const string AllGroupTopics = "eip/email/client/group/+/chat";
        private readonly MCApiState.User mA = MessagingPeer.LoginA();

        private static MCGroupManage Manage => MCGroupManage.Instance;

        private static string Topic(string id) => MCMqttTopicHandle.GetGroupChatTopic(id);

        private static List<MCMail> Mails(params string[] mails) => mails.Select(m => new MCMail(m)).ToList();

        private static string Create(string name, params string[] members)
        {
            MCServerResult<MCGroup> created = Manage.CreateChatGroup(name, Mails(members));
            Assert.True(created.isSucceed, created.msg);
            return created.obj.Id;
        }

        /// <summary>
        /// The next event on the group's topic, of the kind the key names
        /// </summary>
        private static JObject NextEvent(MessagingPeer b, string id, string key)
        {
            while (true)
            {
                JObject message = JObject.Parse(b.Next(Topic(id)));
                if (message[key] != null)
                    return message;
            }
        }

        [Fact]
        public void CreateWithMembersThenAddOneEachPublishesJoin()
        {
            using (MessagingPeer b = new MessagingPeer("b-g1@groups.test", AllGroupTopics))
            {
                string id = Create("项目组", b.User.Mail, "c-g1@groups.test");

                Assert.Equal(new[] { mA.Mail, b.User.Mail, "c-g1@groups.test" }, ServerFixture.State.Groups[id].Members);
                Assert.True(Manage.GetGroup(id).IsMember(b.User.Mail));
                Assert.True(MCChatsMgr.Instance.GetChat(id).IsGroupChat);
                JObject join = NextEvent(b, id, MCMessageContent.MEMBER_GROUP_JOIN);
                Assert.Equal("GROUP", (string)join["type"]);
                Assert.Equal(b.User.Mail, (string)join[MCMessageContent.JOIN]);
                Assert.Equal("项目组", (string)join[MCMessageContent.GroupName]);

                MCGroup group = Manage.GetGroup(id);
                Assert.True(Manage.GroupAddMembers(id, "项目组", Mails("d-g1@groups.test")).isSucceed);
                Assert.Same(group, Manage.GetGroup(id));
                Assert.Same(group, ((MCChatGroup)MCChatsMgr.Instance.GetChat(id)).Group);
                Assert.True(group.IsMember("d-g1@groups.test"));
                Assert.Contains("d-g1@groups.test", ServerFixture.State.Groups[id].Members);
                while ((string)NextEvent(b, id, MCMessageContent.MEMBER_GROUP_JOIN)[MCMessageContent.JOIN] != "d-g1@groups.test")
                {
                }
            }
        }

        [Fact]
        public void RemoveMemberPublishesKickOut()
        {
            using (MessagingPeer b = new MessagingPeer("b-g2@groups.test", AllGroupTopics))
            {
                string id = Create("移除", b.User.Mail, "c-g2@groups.test");

                Assert.True(Manage.GroupRemoveMembers(id, Mails("c-g2@groups.test")).isSucceed);

                Assert.DoesNotContain("c-g2@groups.test", ServerFixture.State.Groups[id].Members);
                Assert.False(Manage.GetGroup(id).IsMember("c-g2@groups.test"));
                Assert.Equal("c-g2@groups.test", (string)NextEvent(b, id, MCMessageContent.MEMBER_GROUP_KICKOUT)[MCMessageContent.KickOut]);
            }
        }

        [Fact]
        public void BanAllAndOneMemberThenReadTheBanList()
        {
            using (MessagingPeer b = new MessagingPeer("b-g3@groups.test", AllGroupTopics))
            {
                string id = Create("禁言", b.User.Mail);

                Assert.True(Manage.SetBannedGroup(id, true).isSucceed);
                Assert.True(Manage.SetBannedGroup(id, new List<string> { b.User.Mail }, null).isSucceed);
                MCServerResult<List<string>> banned = MCServer.Instance.GetGroupBannedList(id);

                Assert.Equal(new[] { b.User.Mail }, banned.obj);
                Assert.Equal(1, (int)banned.attach);
                Assert.True(Manage.GetGroup(id).IsBanned);
                Assert.Equal(new[] { b.User.Mail }, Manage.GetGroup(id).BannedMember);
                Assert.Equal(1, (int)NextEvent(b, id, MCMessageContent.MEMBER_GROUP_BANNED)[MCMessageContent.IsGroupBanned]);
                Assert.Equal(b.User.Mail, (string)NextEvent(b, id, MCMessageContent.MEMBER_GROUP_BANNED)[MCMessageContent.BannedMembers]);
            }
        }

        [Fact]
        public void TransferMakesTheMemberOwnerAndOwnerOnlyOperationsAreThenRefused()
        {
            using (MessagingPeer b = new MessagingPeer("b-g4@groups.test", AllGroupTopics))
            {
                string id = Create("转让", b.User.Mail);

                Assert.True(Manage.TransferGroup(id, new MCMail(b.User.Mail)).isSucceed);

                Assert.Equal(b.User.Mail, ServerFixture.State.Groups[id].Creator);
                Assert.Equal(b.User.Mail, Manage.GetGroup(id).Creator);
                Assert.False(Manage.GetGroup(id).IsCreator);
                Assert.Equal(b.User.Mail, (string)NextEvent(b, id, MCMessageContent.MEMBER_GROUP_TRANSFER)[MCMessageContent.TransferToMail]);
                MCServerResult refused = Manage.DeleteChatGroup(id);
                Assert.False(refused.isSucceed);
                Assert.Equal("需要群主权限", refused.msg);
                Assert.NotNull(Manage.GetGroup(id));
            }
        }

        [Fact]
        public void OwnerSetsAndReplacesAdmins()
        {
            string id = Create("管理员", "b-g5@groups.test", "c-g5@groups.test");
            MCGroup group = Manage.GetGroup(id);

            Assert.True(Manage.SetGroupAdmin(group, new MCMail("b-g5@groups.test")).isSucceed);
            Assert.Equal(new[] { mA.Mail, "b-g5@groups.test" }, ServerFixture.State.Groups[id].Admins);
            Assert.True(Manage.UpdateGroupAdmin(group, new List<string> { "c-g5@groups.test" }, new List<string> { "b-g5@groups.test" }).isSucceed);

            Assert.Equal(new[] { mA.Mail, "c-g5@groups.test" }, ServerFixture.State.Groups[id].Admins);
            Assert.Equal(new[] { mA.Mail, "c-g5@groups.test" }, group.GroupAdmins.Select(m => m.Email));
        }

        [Fact]
        public void RenameAndNoticeArePublished()
        {
            using (MessagingPeer b = new MessagingPeer("b-g6@groups.test", AllGroupTopics))
            {
                string id = Create("旧名", b.User.Mail);

                Assert.True(Manage.GroupRename(id, "新名").isSucceed);
                Assert.True(Manage.GroupNotice(id, "明天开会").isSucceed);

                Assert.Equal("新名", ServerFixture.State.Groups[id].Name);
                Assert.Equal("明天开会", ServerFixture.State.Groups[id].Notice);
                Assert.Equal("新名", Manage.GetGroup(id).Name);
                Assert.Equal("新名", MCChatsMgr.Instance.GetChat(id).Name);
                Assert.Equal("明天开会", Manage.GetGroup(id).Notice);
                Assert.Equal("新名", (string)NextEvent(b, id, MCMessageContent.MEMBER_GROUP_RENAME)[MCMessageContent.GroupName]);
                Assert.Equal("明天开会", (string)NextEvent(b, id, MCMessageContent.MEMBER_GROUP_NOTICE)[MCMessageContent.GroupNotice]);
            }
        }

        [Fact]
        public void LeaveAndDismissRemoveTheGroups()
        {
            using (MessagingPeer b = new MessagingPeer("b-g7@groups.test", AllGroupTopics))
            {
                string left = Create("离开", b.User.Mail);
                string dismissed = Create("解散", b.User.Mail);

                Assert.True(Manage.LeaveChatGroup(left).isSucceed);
                Assert.True(Manage.DeleteChatGroup(dismissed).isSucceed);

                Assert.Equal(new[] { b.User.Mail }, ServerFixture.State.Groups[left].Members);
                Assert.False(ServerFixture.State.Groups.ContainsKey(dismissed));
                Assert.Null(Manage.GetGroup(left));
                Assert.Null(Manage.GetGroup(dismissed));
                Assert.Equal(mA.Mail, (string)NextEvent(b, left, MCMessageContent.MEMBER_GROUP_LEAVE)["from"]);
                Assert.Equal(dismissed, (string)NextEvent(b, dismissed, MCMessageContent.MEMBER_GROUP_DELETE)[MCMessageContent.GroupId]);
            }
        }

        [Fact]
        public void RemovingOnlyMyselfThroughModifyGroupMemberLeavesTheGroup()
        {
            using (MessagingPeer b = new MessagingPeer("b-g7m@groups.test", AllGroupTopics))
            {
                string id = Create("成员", b.User.Mail, "c-g7m@groups.test");

                Assert.True(MCGroup.ModifyGroupMember(id, new[] { "c-g7m@groups.test" }, false).isSucceed);
                Assert.Equal("c-g7m@groups.test", (string)NextEvent(b, id, MCMessageContent.MEMBER_GROUP_KICKOUT)[MCMessageContent.KickOut]);
                Assert.True(MCGroup.ModifyGroupMember(id, new[] { mA.Mail }, false).isSucceed);

                Assert.Equal(new[] { b.User.Mail }, ServerFixture.State.Groups[id].Members);
                Assert.Null(Manage.GetGroup(id));
                Assert.Equal(mA.Mail, (string)NextEvent(b, id, MCMessageContent.MEMBER_GROUP_LEAVE)["from"]);
            }
        }

        [Fact]
        public void ListInfoInvitationAndSettingComeFromTheServer()
        {
            MCApiState.Group member = ServerGroup("b-g8@groups.test", "他人建的群", mA.Mail);
            MCApiState.Group invited = ServerGroup("b-g8@groups.test", "邀请");
            invited.Invites.Add(mA.Mail);

            Manage.RefreshAllGroups();
            Assert.Equal("他人建的群", Manage.GetGroup(member.Id).Name);
            Assert.Null(Manage.GetGroup(invited.Id));
            Assert.Equal(new[] { "b-g8@groups.test", mA.Mail }, MCServer.Instance.ChatGetGroupInfo(member.Id).obj.Members.Select(m => m.Email));

            Manage.GetGroupInvitations();
            Assert.Contains(mA.Mail, invited.Members);
            Assert.Equal("邀请", Manage.GetGroup(invited.Id).Name);

            string id = Create("设置");
            Assert.True(Manage.UpdateGroupSetting(id, "onlyadmincanadd", "1").isSucceed);
            Assert.True(ServerFixture.State.Groups[id].OnlyAdminCanAdd);
            Assert.True(Manage.GetGroup(id).OnlyAdminCanAdd);
        }

        [Fact]
        public void NonAdminNoticeIsRefusedAndChangesNothing()
        {
            MCApiState.Group group = ServerGroup("b-refused@groups.test", "只读", mA.Mail);
            Manage.RefreshAllGroups();

            MCServerResult refused = Manage.GroupNotice(group.Id, "我来发公告");

            Assert.False(refused.isSucceed);
            Assert.Equal("需要管理员权限", refused.msg);
            Assert.Equal("", group.Notice);
            Assert.Equal("", Manage.GetGroup(group.Id).Notice);
        }

        [Fact]
        public void EventsFromAnotherMemberUpdateTheGroup()
        {
            using (MessagingPeer b = new MessagingPeer("b-g9@groups.test"))
            {
                string id = Create("收到", b.User.Mail, "c-g9@groups.test");
                MCGroup group = Manage.GetGroup(id);
                Action<MCMessage> publish = msg => b.Publish(Topic(id), Event(msg, b.User.Mail, id));

                publish(MCMessageGroupJoin.CreatePublish(id, "收到", "d-g9@groups.test"));
                MessagingPeer.Until(() => group.IsMember("d-g9@groups.test"));
                publish(MCMessageGroupKickOut.CreatePublish(id, "c-g9@groups.test"));
                MessagingPeer.Until(() => !group.IsMember("c-g9@groups.test"));
                publish(MCMessageGroupRename.CreatePublish(id, "改过的名"));
                MessagingPeer.Until(() => group.Name == "改过的名");
                publish(MCMessageGroupNotice.CreatePublish(id, "新公告"));
                MessagingPeer.Until(() => group.Notice == "新公告");
                publish(MCMessageGroupTransfer.CreatePublish(id, "B", b.User.Mail));
                MessagingPeer.Until(() => group.Creator == b.User.Mail);
                publish(MCMessageGroupBanned.CreatePublish(id, true));
                MessagingPeer.Until(() => group.IsBanned);
                publish(MCMessageGroupBanned.CreatePublish(id, new List<string> { "d-g9@groups.test" }, null));
                MessagingPeer.Until(() => group.BannedMember.Contains("d-g9@groups.test"));
                publish(MCMessageGroupSettingUpdated.CreatePublish(id, "onlyinternal", "1"));
                MessagingPeer.Until(() => group.OnlyInternal);
                publish(MCMessageGroupLeave.CreatePublish(id));
                MessagingPeer.Until(() => !group.IsMember(b.User.Mail));
                publish(MCMessageGroupDelete.CreatePublish(id));
                MessagingPeer.Until(() => Manage.GetGroup(id) == null);
            }
        }

        /// <summary>
        /// A group made on the server by another user, with these members
        /// </summary>
        private static MCApiState.Group ServerGroup(string creator, string name, params string[] members)
        {
            MCApiState.Group group = new MCApiState.Group { Id = ServerFixture.State.NextId(), Name = name, Creator = creator };
            group.Members.Add(creator);
            group.Members.AddRange(members);
            group.Admins.Add(creator);
            ServerFixture.State.Groups[group.Id] = group;
            return group;
        }

        /// <summary>
        /// The event as B's client publishes it on the group's topic
        /// </summary>
        private static string Event(MCMessage msg, string from, string id)
        {
            msg.RefreshJsonMessage();
            JObject message = msg.GetJsonMessage();
            message["id"] = Guid.NewGuid().ToString("N");
            message["from"] = from;
            message["to"] = id;
            message["chat_type"] = 1;
            return message.ToString(Formatting.None);
        }
    }
}
