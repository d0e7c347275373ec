/*
 * Carries a chat message log time span as settable Start and End values plus a list of blackout
 * dates.
 */
using System;
using System.Collections.Generic;

namespace MailChatControl
{
    /// <summary>
    /// 聊天消息记录当前时间段
    /// </summary>
    public class ChatMessageLogDate
    {
        private DateTime mStart;
        public DateTime Start { get; set; }

        private DateTime mEnd;
        public DateTime End { get; set; }

        /// <summary>
        /// Null until assigned, so readers must allow for no list.
        /// </summary>
        private List<DateTime> mBlackoutDates;
        public List<DateTime> BlackoutDates { get; set; }
    }
}
