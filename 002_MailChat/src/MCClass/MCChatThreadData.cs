using System.Collections.Generic;

namespace MailChatControl
{
    /// <summary>
    /// 会话的发送框：@ 联系人与引用消息（SendMessageControl）
    /// </summary>
    public interface IMessageEditor
    {
        bool IsReferSet { get; }

        void AddAt(MCContact[] arrContacts);
    }

    /// <summary>
    /// 会话中消息正在进行的后台操作（按消息id）：上传中的消息为加载中
    /// </summary>
    public class MCChatThreadData
    {
        private MCChat mChat;

        public MCChatThreadData(MCChat mccChat)
        {
            mChat = mccChat;
        }

        public bool GetThreadLoadMessage(string strMessageId)
        {
            lock (mChat.Messages.Lock)
            {
                return mChat.Messages.Exists(m => m.MessageId == strMessageId && m.UploadIng);
            }
        }

        /// <summary>
        /// 校验、云端状态、引用、访问确认、转换、解密、读最新版：本客户端的消息没有这些后台操作
        /// </summary>
        public bool GetThreadRefresh(string strMessageId) { return false; }
        public bool GetThreadLoadCloud(string strMessageId) { return false; }
        public bool GetThreadReference(string strMessageId) { return false; }
        public bool GetThreadLoadReport(string strMessageId) { return false; }
        public bool GetThreadConvert(string strMessageId) { return false; }
        public bool GetThreadDecrypt(string strMessageId) { return false; }
        public bool GetThreadLoadEditingLasterVersion(string strMessageId) { return false; }
    }
}
