namespace MailChatControl
{
    /// <summary>
    /// 全局的账号信息
    /// </summary>
    public static class MCGlobalUtils
    {
        /// <summary>
        /// 登录账号的邮箱
        /// </summary>
        public static string GetAccount()
        {
            return MCAccount.GetDefaultAccountId();
        }
    }
}
