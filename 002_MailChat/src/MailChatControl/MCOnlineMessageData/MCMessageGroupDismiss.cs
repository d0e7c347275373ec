/*
 * Carries a notice that a group was dissolved, and its only payload is the group id. CreatePublish
 * builds an outgoing message, which RefreshJsonMessage() turns into two JSON keys: a type marker
 * and the group id. CreateSubscribe keeps the header of a received MCMessageGroup and reads the
 * group id from the body.
 */
using Aliyun.OSS;
using Newtonsoft.Json.Linq;

namespace MailChatControl
{
    public class MCMessageGroupDelete : MCMessageGroup
    {
        private MCMessageGroupDelete() { }

        private MCMessageGroupDelete(MCMessageGroup msg) : base(msg)
        {
        }

        /// <summary>
        /// 创建解散发布的数据
        /// </summary>
        /// <param name="strGroupId">群ID</param>
        static public MCMessageGroupDelete CreatePublish(string strGroupId)
        {
            MCMessageGroupDelete res = new MCMessageGroupDelete();
            res.GroupId = strGroupId;

            return res;
        }

        /// <summary>
        /// 创建
        /// </summary>
        static public MCMessageGroupDelete CreateSubscribe(MCMessageGroup msg, JObject joBody)
        {
            MCMessageGroupDelete res = new MCMessageGroupDelete(msg);
            res.InitialSubscribe();
            res.RefreshJsonMessage(joBody);

            return res;
        }

        public override void RefreshJsonMessage()
        {
            mJsonMessage[MCMessageContent.MEMBER_GROUP_DELETE] = MessageGroupDelete.MemberGroupChatroomDelete;
            mJsonMessage[MCMessageContent.GroupId] = GroupId;
        }

        public override void RefreshJsonMessage(JObject joChild)
        {
            // Throws if the body has no group id key, because the indexer then returns null.
            GroupId = joChild[MCMessageContent.GroupId].ToString();
        }
    }
}
