namespace MailChatControl
{
    /// <summary>
    /// 登录的用户
    /// </summary>
    public static class MCUser
    {
        /// <summary>
        /// 登录账号的邮箱
        /// </summary>
        public static string ThisUser
        {
            get { return MCAccount.GetDefaultAccountId(); }
        }
    }
}
