namespace Tools
{
    /// <summary>
    /// 程序日志（NLog）
    /// </summary>
    public static class Log
    {
        private static readonly NLog.Logger mLogger = NLog.LogManager.GetLogger("MailChat");

        public static void Info(string strMessage)
        {
            mLogger.Info(strMessage);
        }

        public static void Error(string strMessage)
        {
            mLogger.Error(strMessage);
        }

        /// <summary>
        /// 某模块的错误
        /// </summary>
        public static void Error(string strModule, string strMessage)
        {
            mLogger.Error(strModule + ": " + strMessage);
        }
    }
}
