namespace PelteRo
{
    /// <summary>
    /// OEM设置
    /// </summary>
    public static class OemConfig
    {
        public static bool BoolIsReferences;
        /// <summary>
        /// 安全邮箱登录的域名（不含.com）
        /// </summary>
        public static string StrConfigSafeMailboxLogin = "";
        /// <summary>
        /// 最近一次域名检查的DNS信息
        /// </summary>
        public static string StrConfigMailDnsInfo;
    }
}
