using System.Diagnostics;

namespace MailChatControl
{
    /// <summary>
    /// 运行参数
    /// </summary>
    public class SystemParameter
    {
        private static SystemParameter mInstance = new SystemParameter();

        public static SystemParameter Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// 本程序实例的进程号
        /// </summary>
        public int ApplicationInstance
        {
            get { return Process.GetCurrentProcess().Id; }
        }
    }
}
