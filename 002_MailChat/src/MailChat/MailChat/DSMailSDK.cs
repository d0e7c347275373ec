namespace minero.HtmlDiskSync
{
    /// <summary>
    /// 同步文件夹的约定
    /// </summary>
    public static class DSMailSDK
    {
        /// <summary>
        /// 路径中含此段的为文件（带扩展名），否则为文件夹
        /// </summary>
        public const string FILE_DIR = ".";
    }
}
