using Newtonsoft.Json.Linq;
using System;
using System.Data;

namespace MailChatControl
{
    public class MCMessageChanged:MCMessage
    {

        #region String mChangedMessageId;被改变的消息id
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
        }
        #endregion
        #region void InitialDataRow(DataRow drMessage)
        public new void InitialDataRow(DataRow drMessage)
        {
            //从数据记录中读取属性
            base.InitialDataRow(drMessage);
        }
        #endregion
        
        #region void Retry()
        public override void Retry()
        {
        }
        #endregion

    }
}
