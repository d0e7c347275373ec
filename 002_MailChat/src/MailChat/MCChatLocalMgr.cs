using System.Collections.Generic;

namespace MailChatControl
{
    /// <summary>
    /// 本地的会话与消息：会话的消息在本地消息库（MCDatabase）中的查询与写入
    /// </summary>
    public class MCChatLocalMgr
    {
        private static MCChatLocalMgr mInstance;
        private static object mInstanceLockObject = new object();
        public static MCChatLocalMgr Instance
        {
            get
            {
                lock (mInstanceLockObject)
                {
                    if (mInstance == null)
                    {
                        mInstance = new MCChatLocalMgr();
                    }
                }
                return mInstance;
            }
        }

        /// <summary>
        /// 会话（id为对方邮箱或群id），会话列表中没有时新建
        /// </summary>
        public MCChat SelectById(string strChatId)
        {
            return string.IsNullOrEmpty(strChatId) ? null : MCChatsMgr.Instance.GetChat(strChatId);
        }

        /// <summary>
        /// 会话列表中地址为此的会话
        /// </summary>
        public bool TryGetChatByAddress(string strAddress, out MCChat mccChat)
        {
            mccChat = string.IsNullOrEmpty(strAddress) ? null : MCChatsMgr.Instance.FindMcChat(strAddress);
            return mccChat != null;
        }

        public MCMessage SelectByMessageId(string strMessageId)
        {
            return MCDatabase.GetMcDatabase(MCAccount.Default).GetMcMessageFromMessageId(strMessageId);
        }

        public List<MCMessage> SelectChatFirstBlockMessage(MCChat mccChat, int inCount)
        {
            return mccChat.MCDatabase.SelectFirstBlock(inCount);
        }

        public List<MCMessage> SelectChatLatestBlockMessage(MCChat mccChat, int inCount)
        {
            return mccChat.MCDatabase.SelectLatest(inCount);
        }

        public List<MCMessage> SelectChatBeforeBlockMessage(MCChat mccChat, long lonBlockId, long lonTime, int inCount)
        {
            return mccChat.MCDatabase.SelectBefore(lonTime, inCount);
        }

        public List<MCMessage> SelectChatLaterBlockMessage(MCChat mccChat, long lonBlockId, long lonTime, int inCount)
        {
            return mccChat.MCDatabase.SelectLater(lonTime, inCount);
        }

        public List<long> SelectChatMessageBlockIds(MCChat mccChat)
        {
            return mccChat.MCDatabase.SelectBlockIds();
        }

        public long SelectChatMessagesBlock(MCChat mccChat, List<string> listIds, long lonBlockId = 0)
        {
            return lonBlockId > 0 ? lonBlockId : mccChat.MCDatabase.SelectBlock(listIds);
        }

        public void UpdateMessagesBlock(long lonSmallerBlockId, long lonBiggerBlockId)
        {
            MCDatabase.GetMcDatabase(MCAccount.Default).UpdateBlock(lonSmallerBlockId, lonBiggerBlockId);
        }

        public List<MCMessage> SelectCopyMessages(MCChat mccChat, long lonTime)
        {
            return mccChat.MCDatabase.SelectCopy(lonTime);
        }

        public void IncreaseDeleteUpdateFlag(string strMessageId, int inDelta)
        {
            MCDatabase.GetMcDatabase(MCAccount.Default).IncreaseUpdateFlag(strMessageId, inDelta);
        }

        public void InsertChatMessage(MCMessage mcmMessage)
        {
            MCDatabase.RefreshMessage(mcmMessage);
        }

        public void UpsertChatMessageByMessageId(MCMessage mcmMessage)
        {
            MCDatabase.RefreshMessage(mcmMessage);
        }

        public void UpdateMessageFailed(MCMessage mcmMessage)
        {
            MCDatabase.GetMcDatabase(MCAccount.Default).UpdateFailed(mcmMessage);
        }

        public void DeleteChatMessage(string strMessageId)
        {
            MCDatabase.GetMcDatabase(MCAccount.Default).Delete(strMessageId);
        }

        public void DeleteChatMessageById(string strMessageId)
        {
            MCDatabase.GetMcDatabase(MCAccount.Default).Delete(strMessageId);
        }
    }
}
