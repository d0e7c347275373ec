/*
 * Show-hint message type holding one text, created locally for publishing or from pushed JSON
 * where the text sits at data.show; it has no database-row factory. Retry republishes a copy and
 * then replaces the stored record for its id. RefreshJsonMessage writes the text into data.show
 * after the base builds the JSON body.
 */
using Newtonsoft.Json.Linq;
using System;
using Tools;

namespace MailChatControl
{
    /// <summary>
    /// 推送单个显示的提醒类型
    /// </summary>
    public class MCMessageShowHint : MCMessage
    {
        #region String mHint;程序提示信息
        private String mHint;
        public String Hint
        {
            get { return this.mHint; }
            set { this.mHint = value; }
        }
        #endregion
        #region private MCMessageShowHint():私有构造函数
        private MCMessageShowHint() : base()
        {
        }
        #endregion
        #region private MCMessageShowHint(MCMessage msg):私有构造函数
        private MCMessageShowHint(MCMessage msg) : base(msg)
        {
            // The text is copied only when the source is also a show hint, and otherwise mHint
            // stays null.
            MCMessageShowHint msgHint = msg as MCMessageShowHint;
            if (msgHint != null)
            {
                this.mHint = msgHint.mHint;
            }
        }
        #endregion

        #region static MCMessageShowHint CreatePublish(MCChat mccChat,String strHint):创建消息对象
        public static MCMessageShowHint CreatePublish(MCChat mccChat, String strHint)
        {
            MCMessageShowHint msg = new MCMessageShowHint();
            msg.InitialPublish(mccChat);
            //自定义的属性初始化
            msg.Hint = strHint;

            //返回创建的消息
            return msg;
        }
        #endregion
        #region static MCMessageShowHint CreateSubscribe(MCMessage msg,JObject joP):创建消息对象
        /// <summary>
        /// 创建消息对象
        /// </summary>
        /// <param name="msg">消息对象</param>
        /// <param name="joP">json格式的消息内容</param>
        /// <returns>返回消息对象</returns>
        public static MCMessageShowHint CreateSubscribe(MCMessage msg, JObject joP)
        {
            MCMessageShowHint msgHint = new MCMessageShowHint(msg);

            msgHint.InitialSubscribe();
            //从推送的消息中取出属性值
            msgHint.Hint = (String)joP["data"]["show"];

            return msgHint;
        }
        #endregion
        #region void RefreshJsonMessage():刷新独立消息记录
        /// <summary>
        /// 刷新JSON格式的消息体，提醒内容在 data 的 show 中
        /// </summary>
        public override void RefreshJsonMessage()
        {
            base.RefreshJsonMessage();
            // Runs after the base call so data.show is set last.
            this.mJoMessage["data"]["show"] = this.mHint;
        }
        #endregion
        #region String ToString():返回完整的消息内容
        /// <summary>
        /// 返回完整信息的字符串
        /// </summary>
        /// <returns>返回唯一字符串</returns>
        public override String ToString()
        {
            return String.Format("MCMessageShowHint=(ID={0},Hint={1})", this.MessageId, this.Hint);
        }
        #endregion
        #region void Retry():重新消息
        public override void Retry()
        {
            try
            {
                // With a null or empty id, nothing is republished or stored, and no exception is
                // thrown.
                if (this.MessageId != null && !this.MessageId.Equals(""))
                {

                    //重试消息的时候 如果消息id为空时不允许重试
                    MCChatLinkMgr.Instance.PublishHint(new MCMessageShowHint(this));
                    MCChatLocalMgr.Instance.DeleteChatMessage(this.MessageId);
                    MCChatLocalMgr.Instance.InsertChatMessage(this);
                }
            }
            catch (Exception e)
            {
                // If logging throws, logging is tried once more with that exception. The bare
                // throw then rethrows the original exception.
                try
                {

                    WriteLog.Instance.Write(e.Source + ":" + e.Message + ":" + e.StackTrace + ":" + e.TargetSite, ToString());
                }
                catch (Exception ex)
                {

                    WriteLog.Instance.Write(ex.Source + ":" + ex.Message + ":" + ex.StackTrace + ":" + ex.TargetSite, ToString());
                }
                throw;
            }

        }
        #endregion
    }
}
