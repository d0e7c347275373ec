/*
 * Announcement message type holding the notice text and, for pushes, a display mode. The text
 * travels in data.text of the JSON body in both directions and is stored in the message column,
 * decoded with MySqlDecode when loaded from a row. Retry sends a copy flagged as a retry through
 * MCChatsMgr and then replaces the local record. If a failure's text mentions NetException, this
 * message is marked as a network failure and queued instead of throwing; any other failure is
 * logged and rethrown.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using Tools;

namespace MailChatControl
{
    /// <summary>
    /// 推送公告类型
    /// </summary>
    public class MCMessageNotice:MCMessage
    {
        #region String mNotice;公告内容，web前端传回的需要decode之后存储
        private String mNotice;
        public String Notice
        {
            get { return this.mNotice; }
            set { this.mNotice = value; }
        }
        #endregion
        #region String mShowNotice;展示模式
        /// <summary>
        /// ShowNotice is filled only by CreateSubscribe from data.show. Messages created for
        /// sending or from a row keep it null, and RefreshJsonMessage does not write it back.
        /// </summary>
        private String mShowNotice;
        public String ShowNotice
        {
            get { return this.mShowNotice; }
        }
        #endregion
        #region private MCMessageNotice():私有构造函数
        private MCMessageNotice() : base()
        {
        }
        #endregion
        #region private MCMessageNotice(MCMessage msg):私有构造函数
        private MCMessageNotice(MCMessage msg) : base(msg)
        {
        }
        #endregion

        #region static MCMessageNotice CreatePublish(MCChat mccChat,String strNotice):创建消息对象
        public static MCMessageNotice CreatePublish(MCChat mccChat, String strNotice)
        {
            MCMessageNotice msg = new MCMessageNotice();
            msg.InitialPublish(mccChat);
            //自定义的属性初始化
            msg.Notice= strNotice;

            //返回创建的消息
            return msg;
        }
        #endregion
        #region static MCMessageNotice CreateSubscribe(MCMessage msg,JObject joP):创建消息对象
        /// <summary>
        /// 创建消息对象
        /// </summary>
        /// <param name="msg">消息对象</param>
        /// <param name="joP">json格式的消息内容</param>
        /// <returns>返回消息对象</returns>
        public static MCMessageNotice CreateSubscribe(MCMessage msg,JObject joP)
        {
            MCMessageNotice msgNotice= new MCMessageNotice(msg);

            msgNotice.InitialSubscribe();
            //从推送的消息中取出属性值
            msgNotice.Notice= (String)joP["data"]["text"];
            msgNotice.mShowNotice= (String)joP["data"]["show"];

            return msgNotice;
        }
        #endregion
        #region static MCMessageNotice CreateDataRow(MCMessage msg,DataRow drMessage):创建消息对象
        /// <summary>
        /// 创建消息对象
        /// </summary>
        /// <param name="msg">消息对象</param>
        /// <param name="drMessage">数据表记录</param>
        /// <returns>返回消息对象</returns>
        public static MCMessageNotice CreateDataRow(MCMessage msg,DataRow drMessage)
        {
            MCMessageNotice msgNotice = new MCMessageNotice(msg);

            //初始化基础属性
            msgNotice.InitialDataRow(drMessage);
            //从数据记录中读取属性
            msgNotice.Notice= Util.MySqlDecode((String)drMessage[TABLE_FIELD_MESSAGE]);

            return msgNotice;
        }
        #endregion
        #region String ToString():返回完整的消息内容
        public override String ToString()
        {
         return String.Format("MCMessageNotice=(ID={0},Notice={1})",this.MessageId,this.Notice);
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
                if (this.MessageId != null && !this.MessageId.Equals(""))
                {
                    //重试消息的时候 如果消息id为空时不允许重试
                    MCMessageNotice msg = new MCMessageNotice(this);
                    // The retry flag is set on the copy's JSON body before the copy is sent.
                    msg.mJoMessage[MCMessage.FIELD_RETRY] = "1";
                    MCChatsMgr.Instance.SendMessage(msg);
                    // This is reached only when SendMessage returns, and the stored row for
                    // MessageId is then replaced with the current state.
                    MCChatLocalMgr.Instance.DeleteChatMessage(this.MessageId);
                    MCChatLocalMgr.Instance.InsertChatMessage(this);
                }
            }
            catch(Exception e)
            {
                //重试是消息 如果是网络问题 则将此消息修改为失败 待下次重试
                if (e.ToString().Contains("NetException"))
                {
                    // This branch runs when e.ToString(), which includes type names, messages,
                    // inner exceptions and the stack trace, contains NetException anywhere.
                    this.mFailure = (long)MCMessageFail.NET_FAIL;
                    // The failure code is stored first so the local record shows the network
                    // failure, and then the message goes to PublishMessage without the exception
                    // being rethrown.
                    MCChatLocalMgr.Instance.UpdateMessageFailed(this);
                    MCChatLinkMgr.Instance.PublishMessage(this);
                    WriteLog.Instance.Write("网络已经断开，该条重试信息进入失败消息队列", this.ToString());
                }
                else
                {
                    // Any other failure is logged, falling back to logging the logging error, and
                    // the original is rethrown unless the second write also throws.
                    try
                    {
                        WriteLog.Instance.Write(e.Source + ":" + e.Message + ":" + e.StackTrace + ":" + e.TargetSite, ToString());
                    }
                    catch (Exception e2)
                    {
                        WriteLog.Instance.Write(e2.Source + ":" + e2.Message + ":" + e2.StackTrace + ":" + e2.TargetSite, ToString());
                    }
                    throw;
                }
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
            // This requires the base call to leave a data object in mJoMessage. Only text is
            // written, matching what CreateSubscribe reads, while show is not written.
            this.mJoMessage["data"]["text"]= this.mNotice;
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
            // The combined-message variant writes the same text slot.
            this.mJoMessage["data"]["text"]= this.mNotice;
        }
        #endregion
    }
}
