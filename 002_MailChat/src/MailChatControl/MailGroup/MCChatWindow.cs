namespace MailChatControl
{
    /// <summary>
    /// 聊天窗体中的联系人
    /// </summary>
    public static class MCChatWindow
    {
        /// <summary>
        /// 刷新聊天窗体中的群（图标、名称等绑定的属性）
        /// </summary>
        public static void ThreadRefreshGroupContact(MCGroup mcgGroup)
        {
            mcgGroup.RefreshGroupControl();
        }
    }
}
