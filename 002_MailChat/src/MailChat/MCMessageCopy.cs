using System.Data;

namespace MailChatControl
{
    /// <summary>
    /// 消息副本：本地与服务器同一时间的消息的对照
    /// </summary>
    public class MCMessageCopy : MCMessage
    {
        private MCMessageCopy(MCMessage msg) : base(msg)
        {
        }

        public static MCMessageCopy CreateDataRow(MCMessage msg, DataRow drMessage)
        {
            MCMessageCopy msgCopy = new MCMessageCopy(msg);
            msgCopy.InitialDataRow(drMessage);
            return msgCopy;
        }
    }
}
