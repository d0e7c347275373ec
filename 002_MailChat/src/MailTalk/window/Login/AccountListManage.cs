namespace MailTalk.Login
{
    /// <summary>
    /// 登录的账号（由主窗口保存）
    /// </summary>
    public static class AccountListManage
    {
        /// <summary>
        /// 选中的账号（没有登录时为 null）
        /// </summary>
        public static Account Current
        {
            get
            {
                MailChat.MainWindow mwMain = MailChat.MainWindow.CurrentInstance;
                return mwMain != null ? mwMain.CurrentAccount : null;
            }
        }
    }
}
