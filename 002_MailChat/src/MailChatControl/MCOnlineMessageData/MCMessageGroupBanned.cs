/*
 * Carries a group mute update between local objects and the JSON body of a group message: either
 * the whole group is muted or unmuted, or named members are muted and unmuted. Outgoing messages
 * start from one of the two CreatePublish overloads, each filling only the fields for its case,
 * and RefreshJsonMessage() then writes all five keys into mJsonMessage. Incoming messages go
 * through CreateSubscribe, which passes an existing MCMessageGroup to the base constructor, calls
 * InitialSubscribe and then reads the fields from the JSON object.
 */
using Aliyun.OSS;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace MailChatControl
{
    public class MCMessageGroupBanned : MCMessageGroup
    {
        /// <summary>
        /// Stored as 1 for muted and 0 for not muted, so it is written to and parsed from JSON as
        /// an integer.
        /// </summary>
        int mIsGroupBanned;
        List<string> mBannedMembers;
        List<string> mUnBannedMembers;

        private MCMessageGroupBanned() { }

        private MCMessageGroupBanned(MCMessageGroup msg) : base(msg)
        {
        }

        /// <summary>
        /// 是否禁言群
        /// </summary>
        public int IsGroupBanned
        {
            get
            {
                return mIsGroupBanned;
            }
            set
            {
                mIsGroupBanned = value;
            }
        }

        /// <summary>
        /// 禁言的成员
        /// </summary>
        public List<string> BannedMembers
        {
            get
            {
                return mBannedMembers;
            }
            set
            {
                mBannedMembers = value;
            }
        }

        public List<string> UnBannedMembers
        {
            get
            {
                return mUnBannedMembers;
            }
            set
            {
                mUnBannedMembers = value;
            }
        }

        /// <summary>
        /// 创建禁言发布的数据
        /// </summary>
        /// <param name="strGroupId">群ID</param>
        /// <param name="isBanned">是否禁言群</param>
        static public MCMessageGroupBanned CreatePublish(string strGroupId, bool isBanned)
        {
            MCMessageGroupBanned res = new MCMessageGroupBanned();
            res.GroupId = strGroupId;
            res.IsGroupBanned = isBanned ? 1 : 0;

            return res;
        }

        /// <summary>
        /// IsGroupBanned stays at its default of 0, so this message is serialized with a group flag
        /// of 0 next to the two member lists.
        /// </summary>
        static public MCMessageGroupBanned CreatePublish(string strGroupId, List<string> banList, List<string> unbanList)
        {
            MCMessageGroupBanned res = new MCMessageGroupBanned();
            res.GroupId = strGroupId;
            res.BannedMembers = banList;
            res.UnBannedMembers = unbanList;

            return res;
        }

        /// <summary>
        /// 创建禁言订阅的数据
        /// </summary>
        static public MCMessageGroupBanned CreateSubscribe(MCMessageGroup msg, JObject joc)
        {
            MCMessageGroupBanned res = new MCMessageGroupBanned(msg);
            res.InitialSubscribe();
            // The base constructor has already taken the header from msg; only the mute fields
            // come from joc.
            res.RefreshJsonMessage(joc);

            return res;
        }

        public override void RefreshJsonMessage()
        {
            mJsonMessage[MCMessageContent.MEMBER_GROUP_BANNED] = MessageGroupBanned.MemberGroupChatroomBanned;
            mJsonMessage[MCMessageContent.GroupId] = GroupId;
            mJsonMessage[MCMessageContent.IsGroupBanned] = IsGroupBanned;
            // A null list becomes an empty string rather than a missing key, so both member keys
            // are written every time. A non-null list is joined into one string by
            // Util.ListStringToSplitString.
            mJsonMessage[MCMessageContent.BannedMembers] = (BannedMembers != null) ? Util.ListStringToSplitString(BannedMembers) : "";
            mJsonMessage[MCMessageContent.UnBannedMembers] = (UnBannedMembers != null) ? Util.ListStringToSplitString(UnBannedMembers) : "";
        }

        public override void RefreshJsonMessage(JObject joChild)
        {
            GroupId = joChild[MCMessageContent.GroupId].ToString();
            // GroupId and IsGroupBanned are required. A missing key makes the indexer return null
            // and the ToString call throw, and text that is not an integer makes int.Parse throw.
            IsGroupBanned = int.Parse(joChild[MCMessageContent.IsGroupBanned].ToString());

            JToken jt;
            // Each member list is optional. An absent key gives an empty list instead of null, so
            // callers can iterate without checking for null.
            if (joChild.TryGetValue(MCMessageContent.BannedMembers, out jt))
                BannedMembers = Util.SplitStringToListString(jt.ToString());
            else
                BannedMembers = new List<string>();

            if (joChild.TryGetValue(MCMessageContent.UnBannedMembers, out jt))
                UnBannedMembers = Util.SplitStringToListString(jt.ToString());
            else
                UnBannedMembers = new List<string>();
        }
    }
}
