using PelteRo;

namespace MailChat
{
    /// <summary>
    /// 意见反馈邮件的收发地址
    /// </summary>
    public static class PhysicsMail
    {
        /// <summary>
        /// 反馈的收件人：MailChat 助手
        /// </summary>
        public static string mMailTo = "assistant@service.example";

        /// <summary>
        /// 反馈的发件人：当前的邮箱账号
        /// </summary>
        public static string mMailMac
        {
            get { return MCMailbox.Instance.CurrentAccount; }
        }

        /// <summary>
        /// 反馈已发出：清空填写的内容
        /// </summary>
        public static void FeedMail()
        {
            Language.MailFeedbackPost = "";
        }
    }
}
