namespace MailChat
{
    /// <summary>
    /// 消息界面的通知
    /// </summary>
    public class MailChatNotifyListener
    {
        public enum MessageStatus
        {
            /// <summary>
            /// 打开媒体消息的链接
            /// </summary>
            MEDIA_LINK,
        }
    }
}
