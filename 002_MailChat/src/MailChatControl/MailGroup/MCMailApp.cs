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
            }
        }
    }
}
