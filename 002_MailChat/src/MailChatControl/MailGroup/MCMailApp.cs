namespace MailChatControl
{
    /// <summary>
    /// 程序的服务器配置
    /// </summary>
    public static class MCMailApp
    {
        public static class Command
        {
            public static class ConfigInfo
            {
                /// <summary>
                /// 读取群信息的地址（后接群id），在 Server.txt 给出的服务器上
                /// </summary>
                public static string SRV_MAILGROUP_R = MCServer.DOMAIN + "/mailgroup/";

                /// <summary>
                /// OSS 服务的地址（后接 connection：检查连接）
                /// </summary>
                public static string SRV_OSS = MCServer.DOMAIN + "/oss/";
            }
        }

        /// <summary>
        /// 程序的运行配置
        /// </summary>
        public static class Config
        {
            /// <summary>
            /// 网络状态
            /// </summary>
            public static MailChatResource.NetworkType NetworkType
            {
                get { return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? MailChatResource.NetworkType.Connect : MailChatResource.NetworkType.Disconnect; }
            }

            /// <summary>
            /// 配置文件夹（用户数据目录）
            /// </summary>
            public static string ConfigPath
            {
                get { return AppConfig.UserProfile; }
            }
        }

        /// <summary>
        /// 程序的 OSS 客户端（AliyunOSSHandle 的上传客户端）
        /// </summary>
        public static Aliyun.OSS.OssClient OSSClient
        {
            get { return Tools.AliyunOSSHandle.UploadClient; }
        }
    }
}
