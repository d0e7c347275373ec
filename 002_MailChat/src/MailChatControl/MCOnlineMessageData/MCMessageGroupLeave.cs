/*
 * Carries a notice that a member left a group, and its only payload is the group id. CreatePublish
 * builds outgoing messages, and RefreshJsonMessage() writes them as a type marker plus the group
 * id. Received messages come from CreateSubscribe, which wraps an existing header and reads the
 * group id from the body.
 */
using Aliyun.OSS;
using Newtonsoft.Json.Linq;

namespace MailChatControl
{
    public class MCMessageGroupLeave : MCMessageGroup
    {
        private MCMessageGroupLeave() { }

        private MCMessageGroupLeave(MCMessageGroup msg) : base(msg)
        {
        }

        /// <summary>
        /// 创建离开发布的数据
        /// </summary>
        /// <param name="strGroupId">群ID</param>
        static public MCMessageGroupLeave CreatePublish(string strGroupId)
        {
            MCMessageGroupLeave res = new MCMessageGroupLeave();
            res.GroupId = strGroupId;

            return res;
        }

        /// <summary>
        /// 创建离开订阅的数据
        /// </summary>
        static public MCMessageGroupLeave CreateSubscribe(MCMessageGroup msg, JObject joc)
        {
            MCMessageGroupLeave res = new MCMessageGroupLeave(msg);
            res.InitialSubscribe();
            res.RefreshJsonMessage(joc);

            return res;
        }

        public override void RefreshJsonMessage()
        {
            mJsonMessage[MCMessageContent.MEMBER_GROUP_LEAVE] = MessageGroupLeave.MemberGroupChatroomLeave;
            mJsonMessage[MCMessageContent.GroupId] = GroupId;
        }

        public override void RefreshJsonMessage(JObject joChild)
        {
            // Throws when the group id key is absent, because the indexer then returns null.
            GroupId = joChild[MCMessageContent.GroupId].ToString();
        }
    }
}
