using System;
using MailChatControl;

namespace MailTalk
{
    /// <summary>
    /// 收到的系统通知
    /// </summary>
    public static class MailChatNotice
    {
        /// <summary>
        /// 收到一条系统通知
        /// </summary>
        public static event EventHandler<MCUserMessageEventArgs<MCNotice>> MCUserMessageOnSystemNoticeCallback;

        /// <summary>
        /// 通知收到的系统通知
        /// </summary>
        public static void OnSystemNotice(MCNotice mcnNotice)
        {
            EventHandler<MCUserMessageEventArgs<MCNotice>> handler = MCUserMessageOnSystemNoticeCallback;
            if (handler != null)
            {
                handler(null, new MCUserMessageEventArgs<MCNotice>(MCUserMessageType.SystemNotice, mcnNotice));
            }
        }
    }
}
