using System.Text;

namespace MailChatControl
{
    public static class MCUtil
    {
        /// <summary>
        /// 消息内容（UTF-8）的文本，没有内容时为空串
        /// </summary>
        public static string MessageContentToStr(byte[] arContent)
        {
            return arContent == null ? string.Empty : Encoding.UTF8.GetString(arContent);
        }

        /// <summary>
        /// 会话（id）中自己一方的地址：会话所属账号的邮箱
        /// </summary>
        public static string GetChatFromMessage(string strChatId, string strField)
        {
            MCChat mccChat = MCChatsMgr.Instance.FindMcChat(strChatId);
            return mccChat == null ? MCAccount.GetDefaultAccountId() : mccChat.OwnMail;
        }
    }
}
