using System;
using System.IO;

using Tools;
using Aliyun.OSS;

using Newtonsoft.Json;

namespace Tools
{
    #region 阿里云OSSDownload请求
    /// <summary>
    /// 阿里云OSSDownload请求
    /// </summary>
    public class AliyunOSSDownloadRequest
    {
        /// <summary>
        /// Logid
        /// </summary>
        public string LogId { get; set; }

        /// <summary>
        /// 客户端
        /// </summary>
        public OssClient Client { get; set; }
        /// <summary>
        /// Bucket名称
        /// </summary>
        public string BucketName { get; set; }
        /// <summary>
        /// Key
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// MD5
        /// </summary>
        public string MD5 { get; set; }
        /// <summary>
        /// Path
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// 文件长度
        /// </summary>
        public long Length { get; set; }
        /// <summary>
        /// 分块长度
        /// </summary>
        public long PartSize { get; set; }
        /// <summary>
        /// 已下载的Part序号
        /// </summary>
        public SafeList<int> PartIndexs { get; set; }
        /// <summary>
        /// 已下载的Parts
        /// </summary>
        public SafeQueue<AliyunOSSDownloadPartStream> PartStream { get; set; }
        /// <summary>
        /// 进度更新事件
        /// </summary>
        public event EventHandler<AliyunOSSDownloadProgressChanged> DownloadProgressChanged;
        /// <summary>
        /// 进度更新事件监听
        /// </summary>
        public bool ProgressChanged
        {
            // True only while at least one handler is subscribed, so callers can skip building
            // progress arguments when nobody is listening.
            get { return (null == this.DownloadProgressChanged ? false : true); }
        }

        /// <summary>
        /// 进度更新
        /// </summary>
        public void OnDownloadProgressChanged(AliyunOSSDownloadProgressChanged e)
        {
            // Copy the delegate first so that a handler removed on another thread between the
            // check and the call cannot leave it null.
            EventHandler<AliyunOSSDownloadProgressChanged> handler = this.DownloadProgressChanged;
            if (handler != null)
            {
                // Handlers run synchronously on the calling thread, and an exception thrown by one
                // reaches the caller of this method.
                handler(this, e);
            }
        }
        public int FileVerification { get; set; }
    }
    #endregion
}
