namespace MailChatControl
{
    public static class MCUnit
    {
        /// <summary>
        /// 程序在后台工作时（不自动上传、下载文件）为 true
        /// </summary>
        public static bool mbBackgroundWorking;

        /// <summary>
        /// 图片不用略缩图的最大宽度（像素）；略缩图的宽度
        /// </summary>
        public const int MAX_SCREEN_WIDTH = 400;
    }
}
