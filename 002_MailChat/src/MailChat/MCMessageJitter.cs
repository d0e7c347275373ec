/*
 * Jitter message type whose payload is the fixed marker j. All three factories set the marker the
 * same way, whether the message is created for sending, from a push or from a stored row. Retry
 * resends a copy through the hint channel and then replaces the local record under the same
 * message id. Any failure is logged and rethrown to the caller, and the JSON refresh methods add
 * nothing to the base body.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using Tools;

namespace MailChatControl
{
    /// <summary>
    /// 抖动消息类型
    /// </summary>
    public class MCMessageJitter:MCMessage
    {
        #region String mJitter;抖动信息
        /// <summary>
        /// The value is only read through Jitter, which has no setter, so only the factories in
        /// this class assign it.
        /// </summary>
        private String mJitter;
        public String Jitter
        {
            get { return this.mJitter;}
        }
        #endregion
        #region private MCMessageJitter():私有构造函数
        private MCMessageJitter() : base()
        {
        }
        #endregion
        #region private MCMessageJitter(MCMessage msg):私有构造函数
        private MCMessageJitter(MCMessage msg) : base(msg)
        {
        }
        #endregion

        #region static MCMessageJitter CreatePublish(MCChat mccChat):创建消息对象
        public static MCMessageJitter CreatePublish(MCChat mccChat)
        {
            // The constructors are private, so these factories are the only way to get an
            // instance.
            MCMessageJitter msg=new MCMessageJitter();
            msg.InitialPublish(mccChat);
            //自定义的属性初始化
            msg.mJitter = "j";

            //返回创建的消息
            return msg;
        }
        #endregion
        #region static MCMessageJitter CreateSubscribe(MCMessage msg,JObject joP):创建消息对象
        /// <summary>
        /// 创建消息对象
        /// </summary>
        /// <param name="msg">消息对象</param>
        /// <param name="joP">json格式的消息内容</param>
        /// <returns>返回消息对象</returns>
        public static MCMessageJitter CreateSubscribe(MCMessage msg,JObject joP)
        {
            MCMessageJitter msgJitter = new MCMessageJitter(msg);

            msgJitter.InitialSubscribe();
            //从推送的消息中取出属性值
            msgJitter.mJitter= "j";

            return msgJitter;
        }
        #endregion
        #region static MCMessageJitter CreateDataRow(MCMessage msg,DataRow drMessage):创建消息对象
        /// <summary>
        /// 创建消息对象
        /// </summary>
        /// <param name="msg">消息对象</param>
        /// <param name="drMessage">数据表记录</param>
        /// <returns>返回消息对象</returns>
        public static MCMessageJitter CreateDataRow(MCMessage msg,DataRow drMessage)
        {
            MCMessageJitter msgJitter = new MCMessageJitter(msg);

            //初始化基础属性
            msgJitter.InitialDataRow(drMessage);
            //从数据记录中读取属性
            msgJitter.mJitter = "j";

            return msgJitter;
        }
        #endregion
        #region void GetJsonMessage():完整的Json消息体
        /// <summary>
        /// 获得Json格式的消息体，组装MailChat格式
        /// </summary>
        private JObject GetJsonMessage()
        {
            //生成Json对象
            return new JObject();
        }
        #endregion
        #region String ToString():返回完整的消息内容
        public override String ToString()
        {
            return String.Format("MCMessageJitter=(ID={0},Jitter={1})",this.MessageId,this.Jitter);
        }
        #endregion
        #region void Retry():重试消息
        /// <summary>
        /// 重新发送该消息
        /// </summary>
        public override void Retry()
        {
            try
            {
                // When MessageId is null or empty, nothing is sent and the local store is left as
                // it is.
                if (this.MessageId != null && !this.MessageId.Equals(""))
                {

                    //重试消息的时候 如果消息id为空时不允许重试
                    MCChatLinkMgr.Instance.PublishHint(new MCMessageJitter(this));
                    // This runs only after PublishHint returns, so a publish failure leaves the
                    // stored record untouched; the delete followed by the insert replaces the row
                    // for this MessageId with the current state.
                    MCChatLocalMgr.Instance.DeleteChatMessage(this.MessageId);
                    MCChatLocalMgr.Instance.InsertChatMessage(this);
                }
            }
            catch (Exception e)
            {
                // If logging itself throws, the second exception is logged instead, and if that
                // write also throws, it escapes in place of the original.
                try
                {
                    WriteLog.Instance.Write(e.Source + ":" + e.Message + ":" + e.StackTrace + ":" + e.TargetSite, ToString());

                }
                catch (Exception ex)
                {
                    WriteLog.Instance.Write(ex.Source + ":" + ex.Message + ":" + ex.StackTrace + ":" + ex.TargetSite, ToString());
                }
                // Once it has been logged, the original exception is rethrown with its stack
                // trace.
                throw;
            }
        }
        #endregion
        #region void RefreshJsonMessage():刷新独立消息记录
        /// <summary>
        /// 刷新JSON格式的消息体，组装MailChat格式
        /// </summary>
        public override void RefreshJsonMessage()
        {
            // There is no jitter-specific JSON field, and the marker is not written into the body.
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
