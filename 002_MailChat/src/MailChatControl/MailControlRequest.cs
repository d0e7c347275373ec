using System;
using System.IO;
using Aliyun.OSS;
using Tools;

namespace MailChatControl
{
    /// <summary>
    /// 上传请求：把文件上传到 OSS 的 Bucket，结果交给 RequestEvntArgs
    /// </summary>
    public class MailControlRequest
    {
        public string ServerUrl { get; set; }
        public string OssBucket { get; set; }
        public string UploadeKey { get; set; }
        public bool IsUploade { get; set; }
        public object Login { get; set; }
        public string UploadeType { get; set; }
        public string UploadFile { get; set; }
        public Action<MailControlRequestResult, MailControlRequestResult> RequestEvntArgs { get; set; }

        /// <summary>
        /// 上传到 OSS（录音客户端）
        /// </summary>
        public bool UploadeOss()
        {
            MailControlRequestResult mcrrResult = new MailControlRequestResult();
            try
            {
                using (FileStream fsFile = File.OpenRead(UploadFile))
                {
                    AliyunOSSHandle.RecrodClient.PutObject(new PutObjectRequest(OssBucket, UploadeKey, fsFile));
                }
                IsUploade = true;
                mcrrResult.requestArgs.ResultMessage = "上传完成";
            }
            catch (Exception ex)
            {
                mcrrResult.IsError = true;
                mcrrResult.requestArgs.ResultCode = -1;
                mcrrResult.requestArgs.ResultMessage = ex.Message;
            }
            ObjetManager.Instance.Remove(this);
            if (RequestEvntArgs != null)
            {
                RequestEvntArgs(mcrrResult, mcrrResult);
            }
            return IsUploade;
        }
    }
}
