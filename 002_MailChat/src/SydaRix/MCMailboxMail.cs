using System.Collections.Generic;
using MailKit;
using MimeKit;

namespace PelteRo
{
    /// <summary>
    /// 文件夹中的一封邮件（摘要）
    /// </summary>
    public class MCMailboxMail
    {
        public MCMailboxMail(MCMailboxFolder folder)
        {
            Folder = folder;
        }

        public MCMailboxFolder Folder { get; }
        public UniqueId UID { get; set; }
        public MessageFlags? Flags { get; set; }
        public InternetAddressList From { get; set; }
        public InternetAddressList To { get; set; }
        public InternetAddressList Cc { get; set; }
        public InternetAddressList Bcc { get; set; }
        public string MessageID { get; set; }
        public string Subject { get; set; }
        /// <summary>
        /// 时间（毫秒时间戳）
        /// </summary>
        public long Ts { get; set; }
        public string MailFlags { get; set; }
        public string ReplyTo { get; set; }
        public DBFlags DBFlags { get; set; }
        public string Preview { get; set; }
        public MessageSummaryItems SummaryFetchItems { get; set; }
        public MessageSummaryItems BodyFetchItems { get; set; }
        public string PlainTextContent { get; set; }
        public string HTMLContent { get; set; }

        /// <summary>
        /// 各邮件是否须提醒：缺少提醒标记（如未读）
        /// </summary>
        public static Dictionary<UniqueId, bool> GenerateMCMailboxMailVisualState(MessageFlags remindFlags, IList<IMessageSummary> summaries)
        {
            Dictionary<UniqueId, bool> states = new Dictionary<UniqueId, bool>();
            foreach (IMessageSummary summary in summaries)
            {
                states[summary.UniqueId] = summary.Flags.HasValue && (summary.Flags.Value & remindFlags) != remindFlags;
            }
            return states;
        }
    }
}
