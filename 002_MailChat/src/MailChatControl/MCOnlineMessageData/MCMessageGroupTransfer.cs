/*
 * Carries a handover of a group to another member, who is named by display name and mail address.
 * CreatePublish sets the group id and both target fields, turning nulls into empty strings, and
 * RefreshJsonMessage() writes them with a type marker into mJsonMessage. CreateSubscribe wraps the
 * header of a received MCMessageGroup, calls InitialSubscribe and reads the body, in which only
 * the group id key is required.
 */
using Aliyun.OSS;
using Newtonsoft.Json.Linq;

namespace MailChatControl
{
    public class MCMessageGroupTransfer : MCMessageGroup
    {
        string mTransferToName;
        string mTransferToMail;

        /// <summary>
        /// 转让给的名字
        /// </summary>
        public string TransferToName
        {
            get
            {
                return mTransferToName;
            }
            set
            {
                mTransferToName = value;
            }
        }

        /// <summary>
        /// 转让给的邮箱
        /// </summary>
        public string TransferToMail
        {
            get
            {
                return mTransferToMail;
            }
            set
            {
                mTransferToMail = value;
            }
        }

        private MCMessageGroupTransfer() { }

        private MCMessageGroupTransfer(MCMessageGroup msg) : base(msg)
        {
        }

        /// <summary>
        /// 创建转让发布的数据
        /// </summary>
        /// <param name="strGroupId">群ID</param>
        /// <param name="strName">转让给的名字</param>
        /// <param name="strMail">转让给的邮箱</param>
        static public MCMessageGroupTransfer CreatePublish(string strGroupId, string strName, string strMail)
        {
            MCMessageGroupTransfer res = new MCMessageGroupTransfer();
            res.GroupId = strGroupId;
            // Nulls become empty strings here, unlike on the subscribe path, where an absent value
            // leaves the property as it was.
            res.TransferToName = strName ?? "";
            res.TransferToMail = strMail ?? "";

            return res;
        }

        /// <summary>
        /// 创建转让订阅的数据
        /// </summary>
        static public MCMessageGroupTransfer CreateSubscribe(MCMessageGroup msg, JObject joc)
        {
            MCMessageGroupTransfer res = new MCMessageGroupTransfer(msg);
            res.InitialSubscribe();
            res.RefreshJsonMessage(joc);

            return res;
        }

        public override void RefreshJsonMessage()
        {
            mJsonMessage[MCMessageContent.MEMBER_GROUP_TRANSFER] = MessageGroupTransfer.MemberGroupChatroomTransfer;
            mJsonMessage[MCMessageContent.GroupId] = GroupId;
            mJsonMessage[MCMessageContent.TransferToName] = TransferToName;
            mJsonMessage[MCMessageContent.TransferToMail] = TransferToMail;
        }

        public override void RefreshJsonMessage(JObject joChild)
        {
            // Required: this throws when the group id key is absent, because the indexer returns
            // null.
            GroupId = joChild[MCMessageContent.GroupId].ToString();

            JToken jt;
            // The target name and mail are optional. When a key is absent the property is not
            // assigned, so it keeps whatever value it had before this call.
            if (joChild.TryGetValue(MCMessageContent.TransferToName, out jt))
                TransferToName = jt.ToString();

            if (joChild.TryGetValue(MCMessageContent.TransferToMail, out jt))
                TransferToMail = jt.ToString();
        }
    }
}
