/*
 * Pushed link message carrying a title, content and URL taken from the data object of the push.
 * CreateSubscribe picks an MCMessageOA instance when the push has an OAId and a plain link
 * otherwise, then fills the same three fields on either. Retry resends a copy through the hint
 * channel and replaces the stored record, logging and rethrowing any failure.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Timers;
using Tools;
namespace MailChatControl
{
    /// <summary>
    /// 推送链接类型
    /// </summary>
    public class MCMessageLink : MCMessage
    {

        #region String mTitle;title字段
        private String mTitle;
        public String Title
        {
            get { return this.mTitle; }
            set { this.mTitle = value; }
        }
        #endregion

        #region String mContent;content字段
        private String mContent;
        public String Content
        {
            get { return this.mContent; }
            set { this.mContent = value; }
        }
        #endregion

        #region String mUrl; url字段
        private String mUrl;
        /// <summary>
        /// The URL is read-only outside the class, and only CreateSubscribe assigns mUrl.
        /// </summary>
        public String Url
        {
            get { return mUrl; }
        }
        #endregion

        #region MCMessageLink():普通构造函数
        /// <summary>
        /// 链接的图片（没有时为 null）
        /// </summary>
        public MCImage LinkImage { get; set; }

        public MCMessageLink() : base()
        {

        }
        public MCMessageLink(MCMessage msg) : base(msg)
        {
        }
        #endregion
        #region static MCMessageLink CreateSubscribe(MCMessage msg,JObject joP):创建消息对象
        /// <summary>
        /// 创建消息对象：有 OAId 时为 OA 的链接（MCMessageOA）；标题、内容与链接取自 data
        /// </summary>
        /// <param name="msg">消息对象</param>
        /// <param name="joP">json格式的消息内容</param>
        /// <returns>返回消息对象</returns>
        public static MCMessageLink CreateSubscribe(MCMessage msg, JObject joP)
        {
            // This assignment requires MCMessageOA to derive from MCMessageLink, so OA pushes go
            // through the same field reads below.
            MCMessageLink msgLink = joP["OAId"] != null ? MCMessageOA.CreateSubscribe(msg, joP) : new MCMessageLink(msg);

            // InitialSubscribe is called on whichever object was chosen, and then the three fields
            // below are assigned from data on it.
            msgLink.InitialSubscribe();
            //从推送的消息中取出属性值
            msgLink.Title = (String)joP["data"]["title"];
            msgLink.Content = (String)joP["data"]["content"];
            // A push without data throws a NullReferenceException, while a missing key leaves that
            // field null.
            msgLink.mUrl = (String)joP["data"]["url"];

            return msgLink;
        }
        #endregion
        #region void Retry()
        /// <summary>
        /// 重新发送该消息
        /// </summary>
        public override void Retry()
        {
            try
            {
                // When MessageId is null or empty, nothing is resent or stored again.
                if (this.MessageId != null && !this.MessageId.Equals(""))
                {

                    //重试消息的时候 如果消息id为空时不允许重试
                    MCChatLinkMgr.Instance.PublishHint(new MCMessageLink(this));
                    // The local delete and reinsert happen only after PublishHint returns without
                    // throwing.
                    MCChatLocalMgr.Instance.DeleteChatMessage(this.MessageId);
                    MCChatLocalMgr.Instance.InsertChatMessage(this);
                }
            }
            catch (Exception e)
            {
                try
                {
                    WriteLog.Instance.Write(e.Source + ":" + e.Message + ":" + e.StackTrace + ":" + e.TargetSite, ToString());

                }
                catch (Exception ex)
                {
                    WriteLog.Instance.Write(ex.Source + ":" + ex.Message + ":" + ex.StackTrace + ":" + ex.TargetSite, ToString());
                }
                // The original exception is rethrown after logging, but if the fallback log write
                // throws too, that exception escapes instead.
                throw;
            }
        }

        #endregion

        #region String ToString()
        public override String ToString()
        {
            return String.Format("MCMessageLink=(ID={0},Title={1},Content={2},Url={3})", this.MessageId, this.Title, this.Content, this.Url);
        }
        #endregion
    }
}
