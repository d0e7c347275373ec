/*
 * Carries a new display name for a group. CreatePublish stores the group id and the name, turning
 * a null name into an empty string, and RefreshJsonMessage() writes them with a type marker into
 * mJsonMessage. On receipt, CreateSubscribe keeps the header of the given MCMessageGroup, calls
 * InitialSubscribe and reads the id and name from the body.
 */
using Aliyun.OSS;
using Newtonsoft.Json.Linq;

namespace MailChatControl
{
    public class MCMessageGroupRename : MCMessageGroup
    {
        string mGroupName;

        /// <summary>
        /// 群名称
        /// </summary>
        public string GroupName
        {
            get
            {
                return mGroupName;
            }
            set
            {
                mGroupName = value;
            }
        }

        private MCMessageGroupRename() { }

        private MCMessageGroupRename(MCMessageGroup msg) : base(msg)
        {
        }

        /// <summary>
        /// 创建重命名发布的数据
        /// </summary>
        /// <param name="strGroupId">群ID</param>
        /// <param name="strName">群名称</param>
        static public MCMessageGroupRename CreatePublish(string strGroupId, string strName)
        {
            MCMessageGroupRename res = new MCMessageGroupRename();
            res.GroupId = strGroupId;
            // A null name becomes an empty string, so the GroupName key always gets a string value
            // when the message is published.
            res.GroupName = strName ?? "";

            return res;
        }

        /// <summary>
        /// 创建重命名订阅的数据
        /// </summary>
        static public MCMessageGroupRename CreateSubscribe(MCMessageGroup msg, JObject joc)
        {
            MCMessageGroupRename res = new MCMessageGroupRename(msg);
            res.InitialSubscribe();
            res.RefreshJsonMessage(joc);

            return res;
        }

        public override void RefreshJsonMessage()
        {
            mJsonMessage[MCMessageContent.MEMBER_GROUP_RENAME] = MessageGroupRename.MemberGroupChatroomRename;
            mJsonMessage[MCMessageContent.GroupId] = GroupId;
            mJsonMessage[MCMessageContent.GroupName] = GroupName;
        }

        public override void RefreshJsonMessage(JObject joChild)
        {
            GroupId = joChild[MCMessageContent.GroupId].ToString();
            // Both keys must exist in the body; a missing one makes the indexer return null and
            // ToString throw.
            GroupName = joChild[MCMessageContent.GroupName].ToString();
        }
    }
}
