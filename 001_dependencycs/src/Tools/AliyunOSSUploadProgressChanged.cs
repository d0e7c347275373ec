using System;

using Aliyun.OSS;

namespace Tools
{
    #region 阿里云OSSUpload进度更新
    /// <summary>
    /// 阿里云OSSUpload进度更新
    /// </summary>
    public class AliyunOSSUploadProgressChanged : EventArgs
    {
        /// <summary>
        /// UploadId
        /// </summary>
        public string UploadId { get; set; }
        /// <summary>
        /// 已上传的Parts
        /// </summary>
        public SafeList<PartETag> PartETags { get; set; }
        /// <summary>
        /// 进度
        /// </summary>
        public double Progress { get; set; }
        /// <summary>
        /// 速度可用
        /// </summary>
        public bool SpeekValid { get; set; }
        /// <summary>
        /// 速度
        /// </summary>
        public long Speek { get; set; }
        /// <summary>
        /// 剩余时间
        /// </summary>
        public long RemainingTime { get; set; }
    }
    #endregion
}
