namespace PelteRo
{
    /// <summary>
    /// 安装信息
    /// </summary>
    public static class Install
    {
        /// <summary>
        /// OEM的邮箱域名：网页邮箱域名的MX/CNAME须指向它
        /// </summary>
        public static string OEMEmail = "";
    }
}
