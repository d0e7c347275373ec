namespace MailChat
{
    /// <summary>
    /// 公共处理
    /// </summary>
    public static class CommonProc
    {
        /// <summary>
        /// 网盘文件的完整名转为网盘接口的路径：以 / 开头、/ 分隔
        /// </summary>
        public static string AnalyzeDiskURL(string strFullName)
        {
            return "/" + (strFullName ?? string.Empty).Replace('\\', '/').Trim('/');
        }
    }
}
