namespace Tools
{
    public static class LogService
    {
        /// <summary>
        /// 跟踪信息：写入调试输出，blnWriteLog 为true时同时写入日志
        /// </summary>
        public static void Trace(string strText, bool blnWriteLog)
        {
            System.Diagnostics.Trace.WriteLine(strText);
            if (blnWriteLog)
            {
                AppLog.Log("OSS", "Trace", strText);
            }
        }
    }
}
