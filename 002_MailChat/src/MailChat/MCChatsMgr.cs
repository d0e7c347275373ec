using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Tools;

namespace MailChatControl
{
    /// <summary>
    /// 会话管理：会话列表，收到的消息交给所属的会话，会话的服务器聊天记录，发送消息
    /// </summary>
    public class MCChatsMgr
    {
        private static MCChatsMgr mInstance;
        private static object mInstanceLockObject = new object();
        public static MCChatsMgr Instance
        {
            get
            {
                lock (mInstanceLockObject)
                {
                    if (mInstance == null)
                    {
                        mInstance = new MCChatsMgr();
                    }
                }
                return mInstance;
            }
        }

        private SafeDictionary<string, MCChat> mChats = new SafeDictionary<string, MCChat>();

        /// <summary>
        /// 上次取会话列表的账号与服务器的时间（之后变化的会话在下次连接上时取）
        /// </summary>
        private string mChatsAccount;
        private long mChatsTime;

        /// <summary>
        /// 会话列表
        /// </summary>
        public List<MCChat> Chats
        {
            get
            {
                lock (mChats.Lock)
                {
                    return mChats.Values.ToList();
                }
            }
        }

        public MCChat FindMcChat(string strId)
        {
            return strId == null ? null : mChats.GetValueOrDefault(strId.ToLower());
        }

        public void AddMcChat(MCAccount mcaAccount, MCChat mccChat)
        {
            mccChat.McAccount = mcaAccount;
            mChats.AddOrUpdate(mccChat.Id.ToLower(), mccChat);
        }

        /// <summary>
        /// 会话（私聊为对方邮箱，群聊为群id），列表中没有时新建
        /// </summary>
        public MCChat GetChat(string strId)
        {
            lock (mChats.Lock)
            {
                MCChat mccChat = FindMcChat(strId);
                if (mccChat == null && strId.IndexOf('@') < 0)
                {
                    mccChat = MCChatGroup.GetMCChatGroup(strId) ?? FindMcChat(strId);
                }
                if (mccChat == null)
                {
                    mccChat = new MCChat();
                    mccChat.to = strId;
                    mccChat.Name = MCMail.CreatMCMail(strId).Name;
                    AddMcChat(MCAccount.Default, mccChat);
                }
                return mccChat;
            }
        }

        /// <summary>
        /// 收到的消息交给想要它的会话（没有时为消息所属的会话），并写入本地消息库；群事件先交给群管理
        /// </summary>
        public void Receive(MCMessage mcmMessage)
        {
            if (mcmMessage is MCMessageGroup)
            {
                MCGroupManage.Instance.ReceiveMessage((MCMessageGroup)mcmMessage);
            }
            MCChat mccChat = Chats.FirstOrDefault(chat => chat.WantSubscribe(mcmMessage)) ?? GetChat(mcmMessage.ServerId);
            mcmMessage.mChatId = mccChat.Id;
            mccChat.AddMessage(mcmMessage);
            MCChatLocalMgr.Instance.InsertChatMessage(mcmMessage);
        }

        /// <summary>
        /// 服务器上会话的聊天记录：blnLater 为 true 时是晚于 lonTime 的（升序），否则是早于 lonTime 的（降序，lonTime 小于0时为最新的）
        /// </summary>
        public bool GetChatHistory(MCChat mccChat, long lonTime, int inCount, bool blnLater, out List<MCMessage> listMessage)
        {
            MCServerResult<JObject> mcsrLog = blnLater
                ? MCServer.Instance.ChatLog(mccChat, MCMessageType.None, lonTime, 0, true, inCount, "")
                : MCServer.Instance.ChatLog(mccChat, MCMessageType.None, 0, lonTime < 0 ? 0 : lonTime, false, inCount, "");
            if (!mcsrLog.isSucceed || mcsrLog.obj == null)
            {
                listMessage = null;
                return false;
            }
            listMessage = MCMessageHandle.AnalysisServerMessages(mccChat, (JArray)mcsrLog.obj["chats"], true, 0);
            return true;
        }

        /// <summary>
        /// 补收离线时的消息（连接上时）：上次取列表后变化的、有未读的会话，取其最新的未读条数的服务器记录，
        /// 会话中还没有的按时间顺序交给 Receive
        /// </summary>
        public void ReceiveOfflineMessages()
        {
            string strAccount = MCAccount.GetDefaultAccountId();
            MCServerResult<JObject> mcsrChats = MCServer.Instance.ChatGetChats(strAccount == mChatsAccount ? mChatsTime : 0);
            if (!mcsrChats.isSucceed || mcsrChats.obj == null)
            {
                return;
            }
            bool blnAllReceived = true;
            foreach (JObject joChat in ((JArray)mcsrChats.obj["chats"]).OfType<JObject>().Where(jo => (int?)jo["unread"] > 0))
            {
                MCChat mccChat = GetChat((string)joChat["id"]);
                if (GetChatHistory(mccChat, -1, (int)joChat["unread"], false, out List<MCMessage> listMessage))
                {
                    listMessage.Where(msg => mccChat.Messages.Search(m => m.MessageId == msg.MessageId) == null).Reverse().ToList().ForEach(Receive);
                }
                else
                {
                    blnAllReceived = false;
                }
            }
            if (blnAllReceived)
            {
                mChatsAccount = strAccount;
                mChatsTime = (long)mcsrChats.obj["time"];
            }
        }

        /// <summary>
        /// 发送消息，结果为是否发出
        /// </summary>
        public bool SendMessage(MCMessage mcmMessage)
        {
            return mcmMessage.Chat.PublishMessageAsync(mcmMessage).Result;
        }
    }
}
