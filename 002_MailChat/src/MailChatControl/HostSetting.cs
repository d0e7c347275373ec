using Tools;

namespace MailChatControl
{
    /// <summary>
    /// 上传的服务器与 OSS Bucket
    /// </summary>
    public static class HostSetting
    {
        /// <summary>
        /// 网盘服务器
        /// </summary>
        public static string MyMailsDick
        {
            get { return MCServer.DOMAIN + "/netdisk"; }
        }

        /// <summary>
        /// 录音的 Bucket
        /// </summary>
        public static string BucketName
        {
            get { return AliyunOSSHandle.RecrodBucketName; }
        }
    }
}
