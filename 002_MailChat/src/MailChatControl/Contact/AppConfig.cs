using System;
using System.IO;

namespace MailChatControl
{
    /// <summary>
    /// 程序配置：用户数据目录、OSS 存储空间
    /// </summary>
    public static class AppConfig
    {
        private static string mUserProfile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MailChat");
        /// <summary>
        /// 用户数据目录
        /// </summary>
        public static string UserProfile
        {
            get
            {
                if (!Directory.Exists(mUserProfile))
                {
                    Directory.CreateDirectory(mUserProfile);
                }
                return mUserProfile;
            }
            set { mUserProfile = value; }
        }

        /// <summary>
        /// 头像所在的 OSS 存储空间
        /// </summary>
        public static string BucketName1 = "mailchat";
    }
}
