using System.IO;

namespace MailChatControl
{
    /// <summary>
    /// 本地数据的位置
    /// </summary>
    public static class DataStoreUtils
    {
        /// <summary>
        /// 网盘的默认本地同步文件夹：用户数据目录下的 NetDisk
        /// </summary>
        public static string GetNetDiskPath()
        {
            return Path.Combine(AppConfig.UserProfile, "NetDisk");
        }
    }
}
