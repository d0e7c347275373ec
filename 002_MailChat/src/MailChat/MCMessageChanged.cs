/*
 * Base for messages that change an earlier message, which is identified by ChangedMessageId. When
 * the server pushes such a change, getServerMessage fills in a missing id and time. For a repeal,
 * it marks the target as repealed both in the local store and in the chat's loaded message list.
 * If the target is not stored locally, the change goes to MCMessageHandle.AddChanged instead.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using Tools;

namespace MailChatControl
{
    public class MCMessageChanged:MCMessage
    {

        #region String mChangedMessageId;被改变的消息id
        /// <summary>
        /// This value is exposed both as this public field and as the ChangedMessageId property,
        /// and subclasses such as MCMessageRepeal read the field directly.
        /// </summary>
        public String mChangedMessageId;
        /// <summary>
        /// 被改变的消息id
        /// </summary>
        public String ChangedMessageId
        {
            get { return this.mChangedMessageId; }
            set { this.mChangedMessageId = value; }
        }
        #endregion
        #region MCMessageChanged():普通构造函数

        public MCMessageChanged() : base()
        {
        }
        public MCMessageChanged(MCMessage msg):base(msg)
        {
        }
        #endregion

        #region void InitialPublish(MCChat mccChat)
        public void InitialPublish(MCChat mccChat)
        {
            //初始化发布属性
            base.InitialPublish(mccChat);
        }
        #endregion
        #region void InitialSubscribe()
        public void InitialSubscribe()
        {
            base.InitialSubscribe();
        }
        #endregion
        #region void InitialDataRow(DataRow drMessage)
        /// <summary>
        /// This is declared with new, so it hides the base method rather than overriding it: a call
        /// through an MCMessage reference runs the base version.
        /// </summary>
        public new void InitialDataRow(DataRow drMessage)
        {
            //从数据记录中读取属性
            base.InitialDataRow(drMessage);
        }
        #endregion
        
        #region MCMessage getServerMessage(long lonBlock)
        /// <summary>
        /// 服务器推送的改变：撤回时，被撤回的消息在本地消息库与会话中标记为撤回；结果为此消息
        /// </summary>
        public override MCMessage getServerMessage(long lonBlock)
        {
            base.getServerMessage(lonBlock);
            // A pushed change without its own id gets one built from the changed id, an underscore
            // and the message type.
            this.MessageId = this.MessageId ?? this.ChangedMessageId + "_" + this.MessageType;
            if (this.mTime == 0)
            {
                // Example: a ToMicroSecond value of 5,123,456 gives mTime 5,123 and Time
                // 5,123,000, so the two fields keep a ratio of 1000.
                this.mTime = DateTime.Now.ToMicroSecond() / 1000;
                this.Time = this.mTime * 1000;
            }
            if (this.MessageType == MCMessageType.REPEAL)
            {
                MCMessage msgChanged = MCChatLocalMgr.Instance.SelectByMessageId(this.ChangedMessageId);
                if (msgChanged == null)
                {
                    MCMessageHandle.AddChanged(this.ChangedMessageId, this.MessageType);
                }
                else
                {
                    msgChanged.IsRepeal = true;
                    msgChanged.RepealFrom = this.From;
                    MCChatLocalMgr.Instance.UpsertChatMessageByMessageId(msgChanged);
                }
                // The loaded copy in the chat is also updated, so the UI matches the store; this
                // step is skipped when the message has no Chat.
                MCMessage msgLoaded = this.Chat == null ? null : this.Chat.Messages.Search(msg => msg.MessageId == this.ChangedMessageId);
                if (msgLoaded != null)
                {
                    msgLoaded.IsRepeal = true;
                    msgLoaded.RepealFrom = this.From;
                }
            }
            return this;
        }
        #endregion

        #region void Retry()
        /// <summary>
        /// Retrying a change message does nothing.
        /// </summary>
        public override void Retry()
        {
        }
        #endregion

    }
}
