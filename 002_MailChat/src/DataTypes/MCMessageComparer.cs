using System.Collections.Generic;

namespace MailChatControl
{
    /// <summary>
    /// 消息按时间（同时间按本地行号）排序
    /// </summary>
    public class MCMessageComparer : IComparer<MCMessage>
    {
        public int Compare(MCMessage x, MCMessage y)
        {
            int inResult = x.MCBlockTime.CompareTo(y.MCBlockTime);
            return inResult != 0 ? inResult : x.BlockId.CompareTo(y.BlockId);
        }
    }
}
