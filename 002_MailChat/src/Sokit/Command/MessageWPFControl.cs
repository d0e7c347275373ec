using MailChat;

namespace MessageWPF
{
    public class MessageWPFControl
    {
        /// <summary>
        /// 表情的来源
        /// </summary>
        public static EmojiManage mPresentationBackend
        {
            get { return EmojiManage.Instance; }
        }
    }
}
