using System.IO;

namespace Tools
{
    /// <summary>
    /// 阿里云OSSDownload的一个Part
    /// </summary>
    public class AliyunOSSDownloadPartStream
    {
        /// <summary>
        /// Part序号（从1开始）
        /// </summary>
        public int PartIndex { get; set; }
        /// <summary>
        /// Part数据
        /// </summary>
        public Stream PartStream { get; set; }
    }
}
