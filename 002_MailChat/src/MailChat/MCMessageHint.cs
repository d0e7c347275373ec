/*
 * Hint message type holding one text, built locally for publishing, from pushed JSON where the
 * text sits at data.show, or from a stored row where it is the decoded message column. The copy
 * constructor carries the text over only when the source is also a hint. Retry republishes a copy
 * before replacing the stored record, and RefreshJsonMessage lets the base build the JSON body
 * before writing the text into data.show.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using Tools;

namespace MailChatControl
{
    /// <summary>
    /// 推送提醒类型
    /// </summary>
    public class MCMessageHint:MCMessage
    {
        #region String mHint;程序提示信息
        private String mHint;
        public String Hint
        {
            get { return this.mHint;}
           set { this.mHint = value;}
        }
        #endregion

        #region private MCMessageHint():私有构造函数
        private MCMessageHint() : base()
        {
        }
        #endregion
        #region private MCMessageHint(MCMessage msg):私有构造函数
        private MCMessageHint(MCMessage msg) : base(msg)
        {
            // A source of any other type leaves mHint null, while the base constructor still
            // receives msg.
            MCMessageHint msgHint = msg as MCMessageHint;
            if (msgHint != null)
            {
                this.mHint = msgHint.mHint;
            }
        }
        #endregion

        #region static MCMessageHint CreatePublish(MCChat mccChat,String strHint):创建消息对象
        public static MCMessageHint CreatePublish(MCChat mccChat,String strHint)
        {
            MCMessageHint msg=new MCMessageHint();
            msg.InitialPublish(mccChat);
            //自定义的属性初始化
            msg.Hint = strHint;

            //返回创建的消息
            return msg;
        }
        #endregion
        #region static MCMessageHint CreateSubscribe(MCMessage msg,JObject joP):创建消息对象
        /// <summary>
        /// 创建消息对象
        /// </summary>
        /// <param name="msg">消息对象</param>
        /// <param name="joP">json格式的消息内容</param>
        /// <returns>返回消息对象</returns>
        public static MCMessageHint CreateSubscribe(MCMessage msg,JObject joP)
        {
            // AnalysisMessage passes msg as null, so the hint text then comes only from the JSON.
            MCMessageHint msgHint = new MCMessageHint(msg);

            msgHint.InitialSubscribe();
            //从推送的消息中取出属性值
            msgHint.Hint = (String)joP["data"]["show"];

            return msgHint;
        }
        #endregion
        #region static MCMessageHint CreateDataRow(MCMessage msg,DataRow drMessage):创建消息对象
        /// <summary>
        /// 创建消息对象
        /// </summary>
        /// <param name="msg">消息对象</param>
        /// <param name="drMessage">数据表记录</param>
        /// <returns>返回消息对象</returns>
        public static MCMessageHint CreateDataRow(MCMessage msg,DataRow drMessage)
        {
            MCMessageHint msgHint = new MCMessageHint(msg);

            //初始化基础属性
            msgHint.InitialDataRow(drMessage);
            //从数据记录中读取属性
            msgHint.Hint = Util.MySqlDecode((String)drMessage[TABLE_FIELD_MESSAGE]);

            return msgHint;
        }
        #endregion
        #region String ToString():返回完整的消息内容
        public override String ToString()
        {
            return String.Format("MCMessageHint=(ID={0},Hint={1})",this.MessageId,this.Hint);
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
                // With a null or empty id, Retry does nothing and throws nothing.
                if(this.MessageId!=null && !this.MessageId.Equals(""))
                {
                    //重试消息的时候 如果消息id为空时不允许重试
                    MCChatLinkMgr.Instance.PublishHint(new MCMessageHint(this));
                    MCChatLocalMgr.Instance.DeleteChatMessage(this.MessageId);
                    MCChatLocalMgr.Instance.InsertChatMessage(this);
                }
            }
            catch(Exception e)
            {
                // If logging the failure throws, logging is tried once more with that second
                // exception. The bare throw then rethrows the original exception either way.
                try
                {
                    WriteLog.Instance.Write(e.Source + ":" + e.Message + ":" + e.StackTrace + ":" + e.TargetSite, ToString());
                }
                catch(Exception e2)
                {
                    WriteLog.Instance.Write(e2.Source + ":" + e2.Message + ":" + e2.StackTrace + ":" + e2.TargetSite, ToString());
                }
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
            base.RefreshJsonMessage();
            // The base call runs first so the hint is written into data.show after the base has
            // built the body.
            this.mJoMessage["data"]["show"] = this.mHint;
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
            // Same ordering for the combined form: the base builds the body around joChild, then
            // data.show is set.
            this.mJoMessage["data"]["show"] = this.mHint;
        }
        #endregion
    }
}
