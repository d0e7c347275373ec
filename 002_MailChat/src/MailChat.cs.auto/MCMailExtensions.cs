namespace MailChatControl
{
    public static class MCMailExtensions
    {
        /// <summary>
        /// 是否为同一个邮箱（不分大小写）
        /// </summary>
        public static bool Same(this MCMail mcmMail, MCMail mcmOther)
        {
            return mcmMail != null && mcmOther != null && string.Equals(mcmMail.Mail, mcmOther.Mail, System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
