/*
 * Represents a discussion group event message and routes an incoming payload to the matching event
 * subclass. Setting From also builds mFromMail through MCMail.CreatMCMail, and FromOneself
 * compares that mail with DataManager.Instance.MMail to tell whether the current user sent the
 * message. CreateGroupSubscribe checks the payload for the event keys in a fixed order and hands
 * off to the first event type it finds. The parameterless constructor marks the message as GROUP
 * and gives it an empty JSON object to hold the event fields.
 */
using MailChatControl.Properties;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Windows;
using Tools;

namespace MailChatControl
{
    /// <summary>
    /// MQTT消息
    /// </summary>
    public class MCMessageGroup : MCMessage
    {
        /// <summary>
        /// 讨论组类型
        /// </summary>
        private MCMessageGroupType mGroupType;

        /// <summary>
        /// 讨论组类型
        /// </summary>
        public MCMessageGroupType GroupType
        {
            get { return mGroupType; }
            set { mGroupType = value; }
        }

        /// <summary>
        /// 消息发出者的邮箱
        /// </summary>
        private String mFrom;

        /// <summary>
        /// 消息发出者的邮箱
        /// </summary>
        public String From
        {
            get { return mFrom; }
            set
            {
                // Every assignment rebuilds the sender mail object from the new string, which
                // keeps FromMail in step with From.
                mFrom = value;
                //创建用户
                mFromMail = MCMail.CreatMCMail(mFrom);
            }
        }

        /// <summary>
        /// 讨论组Id
        /// </summary>
        private String mGroupId;

        /// <summary>
        /// 讨论组Id
        /// </summary>
        public String GroupId
        {
            get { return mGroupId; }
            set
            {
                mGroupId = value;
            }
        }

        /// <summary>
        /// 消息发出者
        /// </summary>
        private MCMail mFromMail;

        /// <summary>
        /// 消息发出者
        /// </summary>
        public MCMail FromMail
        {
            get { return mFromMail; }
        }

        /// <summary>
        /// 是否是自己发的消息
        /// </summary>
        private Int32 mFromOneself;

        /// <summary>
        /// 是否是自己发的消息
        /// </summary>
        public Boolean FromOneself
        {
            get
            {
                // Reads mFromMail, which only the From setter fills, so From must be set before
                // FromOneself is read; until then this line throws NullReferenceException.
                if (mFromMail.Same(DataManager.Instance.MMail))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 聊天讨论组
        /// </summary>
        private MCGroup mGroup;

        /// <summary>
        /// 聊天讨论组
        /// </summary>
        public MCGroup Group
        {
            get { return mGroup; }
        }

        /// <summary>
        /// 聊天
        /// </summary>
        private MCChatGroup mChat;

        /// <summary>
        /// 聊天
        /// </summary>
        public MCChatGroup Chat
        {
            get { return mChat; }
        }

        /// <summary>
        /// 操作者的邮箱
        /// </summary>
        private String mMemberMail;

        /// <summary>
        /// 操作者的邮箱
        /// </summary>
        public String MemberMail
        {
            get { return mMemberMail; }
            set { mMemberMail = value; }
        }

        /// <summary>
        /// 无参数构造函数：群事件消息（类型 GROUP），其字段写在消息的Json中
        /// </summary>
        public MCMessageGroup()
        {
            // Starts with an empty JSON object so that event fields can be written into
            // JsonMessage straight away.
            this.MessageType = MCMessageType.GROUP;
            this.JsonMessage = new JObject();
        }

        /// <summary>
        /// 由收到的消息构造
        /// </summary>
        /// <param name="msg">收到的消息</param>
        public MCMessageGroup(MCMessage msg) : base(msg)
        {
        }

        /// <summary>
        /// 按消息中标明的事件创建群事件消息（加入、踢出、退出、解散、改名、公告、转让、禁言），不是群事件时为 null
        /// </summary>
        public static MCMessageGroup CreateGroupSubscribe(MCMessageGroup msg, JObject joc)
        {
            // The keys are checked in this order and the first one present wins, so a payload
            // holding both a join key and a kick-out key becomes a join message; a payload with
            // none of the eight keys gives null.
            if (joc[MCMessageContent.MEMBER_GROUP_JOIN] != null)
                return MCMessageGroupJoin.CreateSubscribe(msg, joc);
            if (joc[MCMessageContent.MEMBER_GROUP_KICKOUT] != null)
                return MCMessageGroupKickOut.CreateSubscribe(msg, joc);
            if (joc[MCMessageContent.MEMBER_GROUP_LEAVE] != null)
                return MCMessageGroupLeave.CreateSubscribe(msg, joc);
            if (joc[MCMessageContent.MEMBER_GROUP_DELETE] != null)
                return MCMessageGroupDelete.CreateSubscribe(msg, joc);
            if (joc[MCMessageContent.MEMBER_GROUP_RENAME] != null)
                return MCMessageGroupRename.CreateSubscribe(msg, joc);
            if (joc[MCMessageContent.MEMBER_GROUP_NOTICE] != null)
                return MCMessageGroupNotice.CreateSubscribe(msg, joc);
            if (joc[MCMessageContent.MEMBER_GROUP_TRANSFER] != null)
                return MCMessageGroupTransfer.CreateSubscribe(msg, joc);
            if (joc[MCMessageContent.MEMBER_GROUP_BANNED] != null)
                return MCMessageGroupBanned.CreateSubscribe(msg, joc);
            return null;
        }

        /// <summary>
        /// 原有构造
        /// </summary>
        /// <param name="msg">原有Json消息</param>
        public MCMessageGroup(MCMqttMessage msg) : base(msg)
        {
        }

        /// <summary>
        /// 原有构造
        /// </summary>
        /// <param name="msg">原有Json消息</param>
        public MCMessageGroup(MCMessageGroup msg) : base(msg)
        {
        }
    }
}
