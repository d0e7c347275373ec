namespace PelteRo
{
    /// <summary>
    /// 软件版本与网页邮箱网关地址
    /// </summary>
    public static class AboutInfo
    {
        public static readonly string SOFTWARE_VERSION = typeof(AboutInfo).Assembly.GetName().Version.ToString();
        public static string BOA_LOGIN_GATEWAY_ADDR_CN4e = "";
        public static string BOA_LOGIN_GATEWAY_ADDR_IN4e = "";
    }
}
