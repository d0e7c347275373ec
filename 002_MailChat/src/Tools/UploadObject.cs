using System;
using System.IO;
using System.Threading.Tasks;
using Aliyun.OSS;

namespace Tools
{
    /// <summary>
    /// 上传文件到 OSS（AliyunOSSHandle 的上传客户端）
    /// </summary>
    public static class UploadObject
    {
        /// <summary>
        /// 上传成功时的结果
        /// </summary>
        public const string SUCCEED = "请求成功";

        /// <summary>
        /// 上传文件为存储空间中的对象，结果为“请求成功”或错误信息
        /// </summary>
        public static Task<string> UploadFile(string strBucketName, string strObjectName, string strFilePath)
        {
            return Task.Run(() =>
            {
                try
                {
                    AliyunOSSHandle.Upload(new AliyunOSSUploadRequest()
                    {
                        Client = AliyunOSSHandle.UploadClient,
                        BucketName = strBucketName,
                        Key = strObjectName,
                        Path = strFilePath,
                        Length = new FileInfo(strFilePath).Length,
                        PartSize = 1024 * 1024,
                        PartETags = new SafeList<PartETag>(),
                    });
                    return SUCCEED;
                }
                catch (Exception ex)
                {
                    return ex.Message;
                }
            });
        }
    }
}
