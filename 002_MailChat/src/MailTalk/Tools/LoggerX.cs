namespace MailTalk.Tools
{
    /// <summary>
    /// 日志（写入程序日志 Tools.Log）
    /// </summary>
    public static class LoggerX
    {
        public static void Info(string strMessage)
        {
            global::Tools.Log.Info(strMessage);
        }
    }
}
