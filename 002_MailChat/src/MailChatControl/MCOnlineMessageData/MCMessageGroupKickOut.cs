/*
 * Carries a notice that one mail address was removed from a group. CreatePublish sets the group id
 * and the removed address, turning a null address into an empty string, and RefreshJsonMessage()
 * writes a type marker plus both values into mJsonMessage. For a received message, CreateSubscribe
 * keeps the header of the given MCMessageGroup, runs InitialSubscribe and then reads both values
 * from the body.
 */
using Aliyun.OSS;
using Newtonsoft.Json.Linq;

namespace MailChatControl
{
    public class MCMessageGroupKickOut : MCMessageGroup
    {
        string mKickOut;

        /// <summary>
        /// 踢出的邮箱地址
        /// </summary>
        public string KickOut
        {
            get
            {
                return mKickOut;
            }
            set
            {
                mKickOut = value;
            }
        }

        private MCMessageGroupKickOut() { }

        private MCMessageGroupKickOut(MCMessageGroup msg) : base(msg)
        {
        }

        /// <summary>
        /// 创建踢出发布的数据
        /// </summary>
        /// <param name="strGroupId">群ID</param>
        /// <param name="strMail">踢出的邮箱地址</param>
        static public MCMessageGroupKickOut CreatePublish(string strGroupId, string strMail)
        {
            MCMessageGroupKickOut res = new MCMessageGroupKickOut();
            res.GroupId = strGroupId;
            // The empty-string default means the KickOut key is written with a string value even
            // when no address was given.
            res.KickOut = strMail ?? "";

            return res;
        }

        /// <summary>
        /// 创建踢出订阅的数据
        /// </summary>
        static public MCMessageGroupKickOut CreateSubscribe(MCMessageGroup msg, JObject joc)
        {
            MCMessageGroupKickOut res = new MCMessageGroupKickOut(msg);
            res.InitialSubscribe();
            res.RefreshJsonMessage(joc);

            return res;
        }

        public override void RefreshJsonMessage()
        {
            mJsonMessage[MCMessageContent.MEMBER_GROUP_KICKOUT] = MessageGroupKickout.MemberGroupChatroomKickout;
            mJsonMessage[MCMessageContent.GroupId] = GroupId;
            mJsonMessage[MCMessageContent.KickOut] = KickOut;
        }

        public override void RefreshJsonMessage(JObject joChild)
        {
            // Both keys must be present; a missing one throws, because the indexer returns null.
            GroupId = joChild[MCMessageContent.GroupId].ToString();
            KickOut = joChild[MCMessageContent.KickOut].ToString();
        }
    }
}
