using Aliyun.OSS;
using Tools;

namespace MailChatControl
{
    /// <summary>
    /// 与 OSS 交换文件：按设置（MailChatConst 的 OSS 地址与密钥）初始化 OSS 客户端（AliyunOSSHandle），交换用其客户端
    /// </summary>
    public class OSSFileSwap
    {
        /// <summary>
        /// 交换文件用的 OSS 客户端
        /// </summary>
        public OssClient Client { get; private set; }

        /// <summary>
        /// 初始化 OSS 客户端；没有设置 OSS 地址时为 false
        /// </summary>
        public bool Init()
        {
            if (string.IsNullOrEmpty(MailChatConst.OSS_ENDPOINT))
            {
                return false;
            }
            AliyunOSSHandle.InitClient(MailChatConst.BUCKET_NAME, MailChatConst.OSS_ACCESS_KEY_ID, MailChatConst.OSS_ACCESS_KEY_SECRET, MailChatConst.OSS_ENDPOINT, false);
            return true;
        }

        /// <summary>
        /// 换用客户端
        /// </summary>
        public void RefreshClient(OssClient client)
        {
            Client = client;
        }

        /// <summary>
        /// 上传文件为 OSS 对象
        /// </summary>
        public bool PutFile(string strKey, string strPath)
        {
            return UploadObject.UploadFile(MailChatConst.BUCKET_NAME, strKey, strPath).Result == UploadObject.SUCCEED;
        }
    }
}
