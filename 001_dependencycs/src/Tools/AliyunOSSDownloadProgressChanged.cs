using System;

namespace Tools
{
    /// <summary>
    /// 阿里云OSSDownload进度更新
    /// </summary>
    public class AliyunOSSDownloadProgressChanged : EventArgs
    {
    }
}
