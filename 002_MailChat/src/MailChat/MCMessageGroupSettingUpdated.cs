/*
 * Group message that announces a changed group setting as a key and value pair. An outgoing
 * message is created for a group id, either with an explicit key and value or from ban and unban
 * lists that are folded into one key and one value. An incoming message reads the pair from data.k
 * and data.v of the pushed JSON. Both RefreshJsonMessage overloads write the pair back to the same
 * data.k and data.v slots, so what is published matches what CreateSubscribe reads.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Tools;

namespace MailChatControl
{
    /// <summary>
    /// 群设置项更新类型
    /// </summary>
    public class MCMessageGroupSettingUpdated : MCMessageGroup
    {
        #region private MCMessageGroupSettingUpdated():私有构造函数
        private MCMessageGroupSettingUpdated() : base()
        {
            // Both constructors force the type to GROUP_SETTING_UPDATED, whatever type msg
            // carried.
            this.MessageType = MCMessageType.GROUP_SETTING_UPDATED;
        }
        #endregion
        #region private MCMessageGroupSettingUpdated(MCMessageGroup msg):私有构造函数
        private MCMessageGroupSettingUpdated(MCMessageGroup msg) : base(msg)
        {
            this.MessageType = MCMessageType.GROUP_SETTING_UPDATED;
        }
        #endregion

        #region String mKey;更改的字段名
        private String mKey;
        public String Key
        {
            get { return this.mKey; }
            set { this.mKey = value; }
        }
        #endregion
        #region String mVal;更改的字段的值
        private String mVal;
        public String Val
        {
            get { return this.mVal; }
            set { this.mVal = value; }
        }
        #endregion

        #region static MCMessageGroupSettingUpdated CreatePublish(String strGroupId,String strKey,String strVal):创建发布消息
        /// <summary>
        /// 创建发布的消息对象
        /// </summary>
        /// <param name="strGroupId">群id</param>
        public static MCMessageGroupSettingUpdated CreatePublish(String strGroupId, String strKey,String strVal)
        {
            MCMessageGroupSettingUpdated msgPublish = new MCMessageGroupSettingUpdated();
            msgPublish.InitialPublish(strGroupId);
            //自定义的属性初始化
            msgPublish.Key = strKey;
            msgPublish.Val = strVal;

            //返回创建的消息
            return msgPublish;
        }
        /// <summary>
        /// Example: ban [a] with unban [b] gives Key ban,unban, and Val is the two MarlingFromList
        /// results joined by a full-width comma. A ban list alone gives Key ban, and an unban list
        /// alone gives Key unban. If both lists are null or empty, Key and Val are left unset.
        /// </summary>
        public static MCMessageGroupSettingUpdated CreatePublish(String strGroupId,List<String> banList, List<String> unbanList)
        {
            MCMessageGroupSettingUpdated msgPublish = new MCMessageGroupSettingUpdated();
            msgPublish.InitialPublish(strGroupId);
            //自定义的属性初始化
            if (banList != null && banList.Count > 0)
            {
                msgPublish.Key = "ban";
                if(unbanList != null && unbanList.Count > 0)
                {
                    msgPublish.Key += ",unban";
                    // The separator between the two lists is the full-width comma, not the ASCII
                    // comma used in Key.
                    msgPublish.Val = Util.MarlingFromList(banList)+"，"+Util.MarlingFromList(unbanList);
                }
                else
                {
                    msgPublish.Val = Util.MarlingFromList(banList);
                }
            }
            else if(unbanList != null && unbanList.Count > 0)
            {
                msgPublish.Key = "unban";
                msgPublish.Val = Util.MarlingFromList(unbanList);
            }
            //返回创建的消息
            return msgPublish;
        }
        #endregion

        #region static MCMessageGroupSettingUpdated CreateSubscribe(MCMessageGroup msg,JObject joc):创建消息对象
        /// <summary>
        /// 创建消息对象
        /// </summary>
        /// <param name="msg">消息对象</param>
        /// <param name="joc">json格式的消息内容</param>
        /// <returns>返回消息对象</returns>
        public static MCMessageGroupSettingUpdated CreateSubscribe(MCMessageGroup msg,JObject joc)
        {
            MCMessageGroupSettingUpdated msgPublish = new MCMessageGroupSettingUpdated(msg);

            msgPublish.InitialSubscribe();
            // A missing data object throws here, while a missing k or v just yields null through
            // the JToken string cast.
            msgPublish.Key = (String)joc["data"]["k"];
            msgPublish.Val = (String)joc["data"]["v"];
            return msgPublish;
        }
        #endregion
        #region override void RefreshJsonMessage():刷新独立消息记录
        /// <summary>
        /// 刷新JSON格式的消息体，组装MailChat格式
        /// </summary>
        public override void RefreshJsonMessage()
        {
            base.RefreshJsonMessage();
            // This runs after the base call, which must have built mJoMessage with a data object,
            // and the pair overwrites whatever that object held in k and v.
            this.mJoMessage["data"]["k"] = this.mKey;
            this.mJoMessage["data"]["v"] = this.mVal;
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
            // The same pair is written after the combined-message body is built, so both overloads
            // publish k and v.
            this.mJoMessage["data"]["k"] = this.mKey;
            this.mJoMessage["data"]["v"] = this.mVal;
        }
        #endregion
    }
}
