namespace MailChatControl
{
    public static class MCUnit
    {
        /// <summary>
        /// 程序在后台工作时（不自动上传、下载文件）为 true
        /// </summary>
        public static bool mbBackgroundWorking;
    }
}
