/*
 * Carries a change to a group's announcement text. CreatePublish stores the group id and the new
 * text, turning a null text into an empty string, and RefreshJsonMessage() writes the type marker,
 * id and text into mJsonMessage. CreateSubscribe starts from the header of a received
 * MCMessageGroup, calls InitialSubscribe and then sets the two fields from the body.
 */
using Aliyun.OSS;
using Newtonsoft.Json.Linq;

namespace MailChatControl
{
    public class MCMessageGroupNotice : MCMessageGroup
    {
        string mGroupNotice;

        /// <summary>
        /// 群公告
        /// </summary>
        public string GroupNotice
        {
            get
            {
                return mGroupNotice;
            }
            set
            {
                mGroupNotice = value;
            }
        }

        private MCMessageGroupNotice() { }

        private MCMessageGroupNotice(MCMessageGroup msg) : base(msg)
        {
        } 

        /// <summary>
        /// 创建发布的数据
        /// </summary>
        /// <param name="strGroupId">群ID</param>
        /// <param name="strNotice">群公告</param>
        static public MCMessageGroupNotice CreatePublish(string strGroupId, string strNotice)
        {
            MCMessageGroupNotice res = new MCMessageGroupNotice();
            res.GroupId = strGroupId;
            // An empty text is still written as a value, so the notice key appears in the outgoing
            // JSON even when no text was given.
            res.GroupNotice = strNotice ?? "";

            return res;
        }

        /// <summary>
        /// 创建
        /// </summary>
        static public MCMessageGroupNotice CreateSubscribe(MCMessageGroup msg, JObject joc)
        {
            MCMessageGroupNotice res = new MCMessageGroupNotice(msg);
            res.InitialSubscribe();
            res.RefreshJsonMessage(joc);

            return res;
        }

        public override void RefreshJsonMessage()
        {
            mJsonMessage[MCMessageContent.MEMBER_GROUP_NOTICE] = MessageGroupNotice.MemberGroupChatroomModifyNotice;
            mJsonMessage[MCMessageContent.GroupId] = GroupId;
            mJsonMessage[MCMessageContent.GroupNotice] = GroupNotice;
        }

        public override void RefreshJsonMessage(JObject joChild)
        {
            GroupId = joChild[MCMessageContent.GroupId].ToString();
            // Both keys are required; an absent one throws, because the indexer returns null.
            GroupNotice = joChild[MCMessageContent.GroupNotice].ToString();
        }
    }
}
