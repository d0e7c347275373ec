namespace MailChatControl
{
    /// <summary>
    /// 全局日志
    /// </summary>
    public static class LogManager
    {
        public static readonly NLog.Logger GlobalLogger = NLog.LogManager.GetLogger("Global");
    }
}
