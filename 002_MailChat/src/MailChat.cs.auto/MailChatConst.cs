using System.IO;

namespace MailChatControl
{
    public static class MailChatConst
    {
        /// <summary>
        /// 下载的文件所在的文件夹
        /// </summary>
        public static string DataDirectory
        {
            get { return Path.Combine(AppConfig.UserProfile, "Data"); }
        }
    }
}
