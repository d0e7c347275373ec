namespace MailChatControl
{
    /// <summary>
    /// 任务栏通知区域图标
    /// </summary>
    public static class MCNotifyIconHandle
    {
        /// <summary>
        /// 退出前移除图标（程序没有创建通知区域图标，无可移除）
        /// </summary>
        public static void Destroy()
        {
        }
    }
}
