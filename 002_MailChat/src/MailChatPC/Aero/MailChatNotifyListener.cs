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
            /// <summary>
            /// 选择好友（转发消息）
            /// </summary>
            SELECT_FRIEND,
            /// <summary>
            /// 记录滚到搜索到的消息
            /// </summary>
            RICHTEXT_SCROOL_TO_MESSAGE,
        }
    }
}
