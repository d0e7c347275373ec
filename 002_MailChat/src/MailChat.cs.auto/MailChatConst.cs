using System;
using System.IO;

namespace MailChatControl
{
    public static class MailChatConst
    {
        /// <summary>
        /// 下载的文件所在的文件夹
        /// </summary>
        public static string DataDirectory
        {
            get { return Path.Combine(AppConfig.UserProfile, "Data"); }
        }

        #region OSS
        /// <summary>
        /// 图片所在的 OSS 存储空间
        /// </summary>
        public static string BUCKET_NAME
        {
            get { return AppConfig.BucketName1; }
        }

        /// <summary>
        /// OSS 的地址与访问密钥：参数（Settings 的 OSS.Endpoint、OSS.AccessKeyId、OSS.AccessKeySecret），没有地址时不用 OSS
        /// </summary>
        public static string OSS_ENDPOINT
        {
            get { return ParameterHandle.GetParameterString("OSS.Endpoint"); }
            set { ParameterHandle.SetParameter("OSS.Endpoint", value); }
        }

        public static string OSS_ACCESS_KEY_ID
        {
            get { return ParameterHandle.GetParameterString("OSS.AccessKeyId", string.Empty); }
            set { ParameterHandle.SetParameter("OSS.AccessKeyId", value); }
        }

        public static string OSS_ACCESS_KEY_SECRET
        {
            get { return ParameterHandle.GetParameterString("OSS.AccessKeySecret", string.Empty); }
            set { ParameterHandle.SetParameter("OSS.AccessKeySecret", value); }
        }

        /// <summary>
        /// OSS 对象的地址（地址/存储空间/键），Tools.HttpTool 由此经 OSS 客户端下载
        /// </summary>
        public static string OSS_URL
        {
            get { return (OSS_ENDPOINT ?? string.Empty).TrimEnd('/') + "/" + BUCKET_NAME + "/"; }
        }

        public static string GetAliyunOSSImageXLKEY(string strMD5)
        {
            return "image/xl/" + strMD5;
        }

        public static string GetAliyunOSSBreviaryXLKEY(string strMD5)
        {
            return "image/breviary/" + strMD5;
        }

        public static string GetAliyunOSSImageXLPath(string strMD5)
        {
            return OSS_URL + GetAliyunOSSImageXLKEY(strMD5);
        }

        public static string GetAliyunOSSBreviaryXLPath(string strMD5)
        {
            return OSS_URL + GetAliyunOSSBreviaryXLKEY(strMD5);
        }
        #endregion

        #region 自定义图片服务器（没有）
        public static string GetCustomServerImageXLPath(string strMD5)
        {
            return null;
        }

        public static string GetCustomServerBreviaryXLPath(string strMD5)
        {
            return null;
        }
        #endregion

        #region 本地图片
        /// <summary>
        /// 图片所在的文件夹
        /// </summary>
        public static string ImageDirectory
        {
            get { return Path.Combine(AppConfig.UserProfile, "Image"); }
        }

        /// <summary>
        /// 上传后的图片文件
        /// </summary>
        public static string GetImagePath(string strMD5)
        {
            return Path.Combine(ImageDirectory, strMD5);
        }

        /// <summary>
        /// 下载的原图
        /// </summary>
        public static string GetImageXLPath(string strMD5)
        {
            return Path.Combine(ImageDirectory, "xl", strMD5);
        }

        /// <summary>
        /// 下载的（或生成的）略缩图
        /// </summary>
        public static string GetBreviaryXLPath(string strMD5)
        {
            return Path.Combine(ImageDirectory, "breviary", strMD5);
        }

        /// <summary>
        /// 图片加载中显示的图片（程序旁 Image/loading.png）
        /// </summary>
        public static string LoadingPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Image", "loading.png"); }
        }
        #endregion
    }
}
