namespace MailChatControl
{
    /// <summary>
    /// 写程序日志（Tools.Log）
    /// </summary>
    public class WriteLog
    {
        private static WriteLog mInstance;
        private static object mInstanceLockObject = new object();
        public static WriteLog Instance
        {
            get
            {
                lock (mInstanceLockObject)
                {
                    if (mInstance == null)
                    {
                        mInstance = new WriteLog();
                    }
                }
                return mInstance;
            }
        }

        public void Write(string strText)
        {
            Tools.Log.Error(strText);
        }

        public void Write(string strText, string strMessage)
        {
            Tools.Log.Error(strText + " " + strMessage);
        }

        /// <summary>
        /// 写一条调试日志（文件名为日志的类别）
        /// </summary>
        public void AddLog(string strFile, string strText)
        {
            Tools.Log.Info(strFile + " " + strText);
        }
    }
}
