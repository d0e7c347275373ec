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
        /// 无参数构造函数
        /// </summary>
        public MCMessageGroup()
        {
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
