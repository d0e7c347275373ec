using System;
using System.Collections.Generic;
using System.IO;
using MailChatControl;

namespace Tools
{
    /// <summary>
    /// 下载与上传文件：OSS 对象的地址（MailChatConst.OSS_URL 开头）经 OSS 下载客户端（AliyunOSSHandle），其他地址经 HTTP
    /// </summary>
    public static class HttpTool
    {
        /// <summary>
        /// 下载地址的内容到文件，成功时为 true
        /// </summary>
        public static bool URLDownloadToFile(string strUrl, string strPath)
        {
            if (string.IsNullOrEmpty(strUrl) || string.IsNullOrEmpty(strPath))
            {
                return false;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(strPath));
            if (!strUrl.StartsWith(MailChatConst.OSS_URL))
            {
                return HttpHandle.GetFile(strUrl, strPath);
            }
            AliyunOSSDownloadRequest adrRequest = new AliyunOSSDownloadRequest()
            {
                Client = AliyunOSSHandle.DownloadClient,
                BucketName = MailChatConst.BUCKET_NAME,
                Key = strUrl.Substring(MailChatConst.OSS_URL.Length),
                Path = strPath,
                PartStream = new SafeQueue<AliyunOSSDownloadPartStream>(),
            };
            try
            {
                AliyunOSSHandle.Download(adrRequest);
            }
            catch (Exception ex)
            {
                Log.Error("URLDownloadToFile " + strUrl + ": " + ex.Message);
                return false;
            }
            using (FileStream fs = File.Create(strPath))
            {
                AliyunOSSDownloadPartStream adpsPart;
                while (adrRequest.PartStream.TryDequeueByLock(out adpsPart))
                {
                    adpsPart.PartStream.CopyTo(fs);
                }
            }
            return true;
        }

        /// <summary>
        /// 上传文件到服务器地址（表单字段 arrNames = arrValues），服务器应答成功时为 true
        /// </summary>
        public static bool PostFileToServer(string strUrl, string[] arrNames, string[] arrValues, string strFilePath)
        {
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            for (int i = 0; i < arrNames.Length; i++)
            {
                dicParameter[arrNames[i]] = arrValues[i];
            }
            return HttpHandle.PostString(strUrl, dicParameter, strFilePath) != null;
        }
    }
}
