using System.IO;

namespace SydaRix
{
    /// <summary>
    /// 分享的聊天记录（history_id）：记录的会话、查看者与本地缓存（每行一条 DateTimeMessage 的 JSON）
    /// </summary>
    public class ChatHistoryMessageReulst
    {
        /// <summary>
        /// 缓存的一段记录
        /// </summary>
        public class CacheFile
        {
            public string ChatId { get; set; }
            public string DataFile { get; set; }
        }

        /// <summary>
        /// 记录的本地目录（图片的相对路径也以此为根）
        /// </summary>
        public class HistoryOpension
        {
            public string historypath { get; set; }
        }

        public string HistoryId { get; set; }

        public string ChatId { get; set; }

        /// <summary>
        /// 查看者的用户id：其发出的消息显示在右侧
        /// </summary>
        public string EmailUserId { get; set; }

        public HistoryOpension Opension { get; set; } = new HistoryOpension();

        /// <summary>
        /// 窗口显示的缓存文件
        /// </summary>
        public CacheFile LoadOneWindow()
        {
            return new CacheFile { ChatId = ChatId, DataFile = Path.Combine(Opension.historypath, ChatId + ".txt") };
        }
    }

    /// <summary>
    /// 记录中消息的类型
    /// </summary>
    public enum MessageType
    {
        TEXT,
        IMAGE
    }
}

namespace MailChatControl
{
    /// <summary>
    /// 聊天记录中的一行：时间、对方与消息
    /// </summary>
    public class DateTimeMessage
    {
        public class ChatMessageItem
        {
            public int msg_businesstype { get; set; }
            public string from_userid { get; set; }
            public SydaRix.MessageType msg_type { get; set; }
            public string imgpath { get; set; }
            public string text { get; set; }
        }

        public string ts { get; set; }
        public string to_account { get; set; }
        public ChatMessageItem Message { get; set; }
    }
}
