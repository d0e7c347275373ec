using System.IO;

namespace MailChatControl
{
    /// <summary>
    /// 程序使用的文件路径
    /// </summary>
    public static class EMailChatFilePath
    {
        /// <summary>
        /// 工作组（部门）默认头像
        /// </summary>
        public static string WorkGroupIconPath
        {
            get { return Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Images", "WorkGroup.png"); }
        }
    }
}
