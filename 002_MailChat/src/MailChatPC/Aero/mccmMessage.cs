namespace MailChat
{
    /// <summary>
    /// 聊天消息界面的状态：多选模式、字号、核心参数
    /// </summary>
    public static class mccmMessage
    {
        /// <summary>
        /// 多选消息模式（点击选择消息，不打开）
        /// </summary>
        public static bool SelectModel { get; set; }

        /// <summary>
        /// 字号：小、中、大
        /// </summary>
        public static double[] FontSize { get; } = { 12, 14, 16 };

        /// <summary>
        /// 记录中搜索的文字与搜到的消息
        /// </summary>
        public static string SearchKey { get; set; }

        public static long SearchMessageID { get; set; }

        public static MCCoreParameter CoreParameter { get; } = new MCCoreParameter();
    }
}
