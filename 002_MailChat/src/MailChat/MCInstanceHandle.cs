namespace MailChatControl
{
    public static class MCInstanceHandle
    {
        /// <summary>
        /// 邮箱的域名（@之后），不是邮箱时为 null
        /// </summary>
        public static string GetStringFromDomain(string strEmail)
        {
            int inIndex = strEmail == null ? -1 : strEmail.IndexOf('@');
            return inIndex < 0 ? null : strEmail.Substring(inIndex + 1);
        }
    }
}
