using System;
using System.IO;

using Tools;
using Aliyun.OSS;

namespace Tools
{
    #region 阿里云OSSUpload请求
    /// <summary>
    /// 阿里云OSSUpload请求
    /// </summary>
    public class AliyunOSSUploadRequest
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
        /// UploadId
        /// </summary>
        public string UploadId { get; set; }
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
        /// 已上传的Parts
        /// </summary>
        public SafeList<PartETag> PartETags { get; set; }
        /// <summary>
        /// 进度更新事件
        /// </summary>
        public event EventHandler<AliyunOSSUploadProgressChanged> UploadProgressChanged;
        /// <summary>
        /// 进度更新事件监听
        /// </summary>
        public bool ProgressChanged
        {
            // False when no handler is attached, so callers can check it first and skip computing
            // progress, speed and remaining time.
            get { return (null == this.UploadProgressChanged ? false : true); }
        }

        /// <summary>
        /// 进度更新
        /// </summary>
        public void OnUploadProgressChanged(AliyunOSSUploadProgressChanged e)
        {
            // This local copy keeps the delegate from becoming null through an unsubscribe on
            // another thread after the check.
            EventHandler<AliyunOSSUploadProgressChanged> handler = this.UploadProgressChanged;
            if (handler != null)
            {
                // Runs every handler in turn on this thread, and any exception from a handler
                // propagates out.
                handler(this, e);
            }
        }
    }
    #endregion
}
