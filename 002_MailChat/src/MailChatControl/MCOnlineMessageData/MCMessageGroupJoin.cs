/*
 * Carries a notice that a mail address joined a group, together with the group name, in both
 * directions between objects and JSON. CreatePublish fills the outgoing fields and sets MemberMail
 * from MCGlobalUtils.GetAccount, and RefreshJsonMessage() then writes the fields to mJsonMessage.
 * CreateSubscribe starts from an existing received header and reads the group id, joined address
 * and name from the body. ToString puts the two join fields in front of the base class's text.
 */
using Aliyun.OSS;
using Newtonsoft.Json.Linq;

namespace MailChatControl
{
    public class MCMessageGroupJoin : MCMessageGroup
    {
        string mJoin;
        string mGroupName;

        /// <summary>
        /// 加入的邮箱地址
        /// </summary>
        public string Join
        {
            get
            {
                return mJoin;
            }
            set
            {
                mJoin = value;
            }
        }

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

        private MCMessageGroupJoin() { }

        private MCMessageGroupJoin(MCMessageGroup msg) : base(msg)
        {
        }

        /// <summary>
        /// 创建加入发布的数据
        /// </summary>
        /// <param name="strGroupId">群ID</param>
        /// <param name="strGroupName">群名称</param>
        /// <param name="strMail">加入的邮箱地址</param>
        static public MCMessageGroupJoin CreatePublish(string strGroupId, string strGroupName, string strMail)
        {
            MCMessageGroupJoin res = new MCMessageGroupJoin();
            res.GroupId = strGroupId;
            // MemberMail is the account returned by MCGlobalUtils.GetAccount, while strMail is
            // kept separately in Join as the address that joined.
            res.MemberMail = MCGlobalUtils.GetAccount();
            // Null inputs become empty strings, so a published message never carries null for
            // these two fields.
            res.GroupName = strGroupName ?? "";
            res.Join = strMail ?? "";

            return res;
        }

        /// <summary>
        /// 创建加入订阅的数据
        /// </summary>
        static public MCMessageGroupJoin CreateSubscribe(MCMessageGroup msg, JObject joBody)
        {
            MCMessageGroupJoin res = new MCMessageGroupJoin(msg);
            res.InitialSubscribe();
            res.RefreshJsonMessage(joBody);

            return res;
        }

        public override string ToString()
        {
            // Builds text in query-string form. For example, Join "x" and GroupName "Team" give
            // "join=x&groupName=Team&" followed by the base text. Values are concatenated as they
            // are, without escaping.
            return "join=" + Join + "&groupName=" + GroupName + "&" + base.ToString();
        }

        public override void RefreshJsonMessage()
        {
            mJsonMessage[MCMessageContent.MEMBER_GROUP_JOIN] = MessageGroupJoin.MemberGroupChatroomJoin;
            mJsonMessage[MCMessageContent.GroupId] = GroupId;
            mJsonMessage[MCMessageContent.JOIN] = Join;
            mJsonMessage[MCMessageContent.GroupName] = GroupName;
        }

        public override void RefreshJsonMessage(JObject joChild)
        {
            // All three keys are required; if any one is missing, the indexer returns null and
            // ToString throws.
            GroupId = joChild[MCMessageContent.GroupId].ToString();
            Join = joChild[MCMessageContent.JOIN].ToString();
            GroupName = joChild[MCMessageContent.GroupName].ToString();
        }
    }
}
