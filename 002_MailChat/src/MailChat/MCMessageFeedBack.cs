/*
 * Feedback message type that can only be built through its factories, because both constructors
 * are private. CreatePublish starts an outgoing message for a chat, while CreateSubscribe and
 * CreateDataRow wrap an existing MCMessage and initialise it from a push or a stored row. The type
 * adds no fields of its own, so its JSON refresh methods leave the body exactly as MCMessage
 * builds it. Retry resends a copy through the hint channel.
 */
using Newtonsoft.Json.Linq;
using System.Data;

namespace MailChatControl
{
    /// <summary>
    /// 发送反馈类型
    /// </summary>
    public class MCMessageFeedBack : MCMessage
   {
        #region private MCMessageFeedBack():私有构造函数
        private MCMessageFeedBack() : base()
        {
        }
        #endregion
        #region private MCMessageFeedBack(MCMessage msg):私有构造函数
        private MCMessageFeedBack(MCMessage msg) : base(msg)
        {
        }
        #endregion

        #region static MCMessageFeedBack CreatePublish(MCChat mccChat):创建消息对象
        public static MCMessageFeedBack CreatePublish(MCChat mccChat)
        {
            // InitialPublish runs right after construction, so the message is bound to mccChat
            // before it is returned.
            MCMessageFeedBack msg = new MCMessageFeedBack();
            msg.InitialPublish(mccChat);
            
            //返回创建的消息
            return msg;
        }
        #endregion
        #region static MCMessageFeedBack CreateSubscribe(MCMessage msg,JObject joP):创建消息对象
        /// <summary>
        /// 创建消息对象
        /// </summary>
        /// <param name="msg">消息对象</param>
        /// <param name="joP">json格式的消息内容</param>
        /// <returns>返回消息对象</returns>
        public static MCMessageFeedBack CreateSubscribe(MCMessage msg, JObject joP)
        {
            // The copy constructor takes its base state from msg, and then InitialSubscribe
            // applies the subscribe-side initialisation.
            MCMessageFeedBack msgHint = new MCMessageFeedBack(msg);

            msgHint.InitialSubscribe();
            return msgHint;
        }
        #endregion
        #region static MCMessageFeedBack CreateDataRow(MCMessage msg,DataRow drMessage):创建消息对象
        /// <summary>
        /// 创建消息对象
        /// </summary>
        /// <param name="msg">消息对象</param>
        /// <param name="drMessage">数据表记录</param>
        /// <returns>返回消息对象</returns>
        public static MCMessageFeedBack CreateDataRow(MCMessage msg, DataRow drMessage)
        {
            // Stored messages follow the same pattern: copy msg, then apply the row through
            // InitialDataRow.
            MCMessageFeedBack msgHint = new MCMessageFeedBack(msg);

            //初始化基础属性
            msgHint.InitialDataRow(drMessage);
            return msgHint;
        }
        #endregion
        #region void Retry():重试消息
        /// <summary>
        /// 重新发送该消息
        /// </summary>
        public override void Retry()
        {
            // The flag is set on this instance before the copy is built, and then the copy, not
            // this object, goes to PublishHint.
            this.mIsRetry = 1;
            MCChatLinkMgr.Instance.PublishHint(new MCMessageFeedBack(this));
        }
        #endregion
        #region void RefreshJsonMessage():刷新独立消息记录
        /// <summary>
        /// 刷新JSON格式的消息体，组装MailChat格式
        /// </summary>
        public override void RefreshJsonMessage()
        {
            // There are no feedback-specific fields, so the base body is used unchanged.
            base.RefreshJsonMessage();
        }
        #endregion  
        #region void RefreshJsonMessage(JObject joChild):刷新组合消息记录
        /// <summary>
        /// 刷新JSON格式的消息体，组装MailChat格式
        /// </summary>
        /// <param name="joChild">子类型消息</param>
        public override void RefreshJsonMessage(JObject joChild)
        {
            base.RefreshJsonMessage(joChild);
        }
        #endregion
    }
}
