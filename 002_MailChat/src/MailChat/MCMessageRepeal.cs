/*
 * Repeal message that names an earlier message by ChangedMessageId and inherits the server-side
 * repeal handling of MCMessageChanged. The target id travels as the top-level id field of the JSON
 * body: RefreshJsonMessage writes it, CreateSubscribe reads it back, and stored rows keep it in
 * the message column. For a pushed repeal, CreateSubscribe also works out whether the current
 * account sent it. It then builds the hint with the operator's name, first resolving the sender
 * chat and creating one when none exists locally.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using Tools;

namespace MailChatControl
{
    public class MCMessageRepeal:MCMessageChanged
    {
        #region private MCMessageRepeal():私有构造函数
        private MCMessageRepeal() : base()
        {
        }
        #endregion
        #region private MCMessageRepeal(MCMessage msg):私有构造函数
        private MCMessageRepeal(MCMessage msg) : base(msg)
        {

        }
        #endregion

        #region static MCMessageRepeal CreatePublish(MCChat mccChat,String strMessageId):创建发布消息
        /// <summary>
        /// 创建发布的消息对象
        /// </summary>
        /// <param name="mccChat">会话对象</param>
        public static MCMessageRepeal CreatePublish(MCChat mccChat, String strMessageId)
        {
            MCMessageRepeal msgPrivate = new MCMessageRepeal();
            msgPrivate.InitialPublish(mccChat);
            //自定义的属性初始化
            msgPrivate.ChangedMessageId = strMessageId;

            //返回创建的消息
            return msgPrivate;
        }

        #endregion
        #region static MCMessageRepeal CreateSubscribe(MCMessage msg,JObject joP):创建消息对象
        /// <summary>
        /// 创建消息对象
        /// </summary>
        /// <param name="msg">消息对象</param>
        /// <param name="joP">json格式的消息内容</param>
        /// <returns>返回消息对象</returns>
        public static MCMessageRepeal CreateSubscribe(MCMessage msg, JObject joP)
        {
            MCMessageRepeal msgPublish = new MCMessageRepeal(msg);

            msgPublish.InitialSubscribe();
            //从推送的消息中取出属性值
            msgPublish.ChangedMessageId = (String)joP["id"];
            // mFrom is set directly, so the IsSelf comparison below uses the pushed sender.
            msgPublish.mFrom = (String)joP["from"];
            msgPublish.IsSelf = Util.CompareString(msgPublish.mFrom, MCUtil.GetChatFromMessage(msgPublish.ServerId,MCMessage.FIELD_CHAT_ID),4);
            // The chat for ServerId must exist locally, because IsUser is called on the result
            // without a null check.
            MCChat mccChat = MCChatLocalMgr.Instance.SelectById(msgPublish.ServerId);
            MCRoster mcrFrom = null;
            //如果是用户的话查看我的联系人里没有此人则先获取一下 获取头像
            if (mccChat.IsUser())
            {
                //查看本地是否有此人 有则过 无则调用swagger获取
                //此方法直接返回推荐名 名称不作其他处理
                if (!MCRosterMgr.Instance.TryGetRosterByAddress(mccChat.mAccount + "@" + mccChat.mServer, out mcrFrom))
                {
                    // This runs when the chat partner is not in the roster, and mcrFrom then stays
                    // null. The partner's address is account@server taken from mccChat, not from
                    // mFrom.
                    String strNameTmp;
                    String strUrlImg;
                    MCRosterMgr.Instance.GetMD5ByAddress(mccChat.mAccount + "@" + mccChat.mServer, out strNameTmp, out strUrlImg);
                }
            }


            // The sender chat is looked up by mFrom, with jitterCreateChat as the fallback when
            // the local store has none; the name choice below still handles a null result.
            MCChat mccFrom = null;
            MCChatLocalMgr.Instance.TryGetChatByAddress(msgPublish.mFrom, out mccFrom);
            if (mccFrom == null)
            {
                mccFrom = MCChatLinkMgr.Instance.jitterCreateChat(msgPublish.mFrom);
            }
            

            //根据是否是当前账户发出来的消息，获取操作者姓名的规则
            if (!msgPublish.IsSelf)
            {
                // For another sender, the name comes from the sender chat's nickname first, then
                // the roster nickname found for a user chat, and then the raw mFrom address.
                if (mccFrom != null)
                {
                    msgPublish.SetBaseHint(mccChat, mccFrom.mNickname);
                }
                else if (mcrFrom != null)
                {
                    msgPublish.SetBaseHint(mccChat, mcrFrom.Nickname);
                }
                else
                {
                    msgPublish.SetBaseHint(mccChat, msgPublish.mFrom);
                }
            }
            else
            {
                // For the user's own repeals, the hint uses the logged-in user's name regardless
                // of the lookups above.
                msgPublish.SetBaseHint(mccChat, MCLoginManager.Instance.GetLoginUserName());
            }
            return msgPublish;
        }
        #endregion
        #region static MCMessageRepeal CreateDataRow(MCMessage msg,DataRow drMessage):创建消息对象
        /// <summary>
        /// 创建消息对象
        /// </summary>
        /// <param name="msg">消息对象</param>
        /// <param name="drMessage">数据表记录</param>
        /// <returns>返回消息对象</returns>
        public static MCMessageRepeal CreateDataRow(MCMessage msg, DataRow drMessage)
        {
            MCMessageRepeal msgPublish = new MCMessageRepeal(msg);

            //初始化基础属性
            msgPublish.InitialDataRow(drMessage);
            //从数据记录中读取属性
            msgPublish.ChangedMessageId = Util.MySqlDecode((String)drMessage[TABLE_FIELD_MESSAGE]);

            return msgPublish;
        }
        #endregion
        #region String ToString():返回完整的消息内容
        /// <summary>
        /// 返回完整信息的字符串
        /// </summary>
        /// <returns>返回唯一字符串</returns>
        public override String ToString()
        {
            return String.Format("MCMessagePublish=(ID={0},ChangedMessageId={1})",this.MessageId,this.ChangedMessageId);
        }
        #endregion
 
        #region String GetDataText():返回数据文本，用于UI上显示
        /// <summary>
        /// 返回数据文本
        /// </summary>
        /// <returns>返回数据的文本</returns>
        public String GetDataText()
        {
            // This returns an empty string in every case.
            return "";
        }
        #endregion
        #region void RefreshJsonMessage():刷新独立消息记录
        /// <summary>
        /// 刷新JSON格式的消息体，组装MailChat格式
        /// </summary>
        public override void RefreshJsonMessage()
        {
            base.RefreshJsonMessage();
            // The id is written at the top level, not under data, to match CreateSubscribe reading
            // joP id.
            this.mJoMessage["id"] = this.mChangedMessageId;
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
            // The combined-message variant sets the same top-level id after the base body.
            this.mJoMessage["id"] = this.mChangedMessageId;
        }
        #endregion
    }
}
