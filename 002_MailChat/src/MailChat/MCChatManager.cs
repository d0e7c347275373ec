using System.Collections.Generic;
using Tools;

namespace MailChatControl
{
    /// <summary>
    /// 沟通文件的收发
    /// </summary>
    public class MCChatManager
    {
        private static MCChatManager mInstance;
        private static object mInstanceLockObject = new object();
        public static MCChatManager Instance
        {
            get
            {
                lock (mInstanceLockObject)
                {
                    if (mInstance == null)
                    {
                        mInstance = new MCChatManager();
                    }
                }
                return mInstance;
            }
        }

        /// <summary>
        /// 接收文件：向下载地址提交参数，把返回的内容保存到 strSaveFilePath，进度与状态在 hroOut 中
        /// </summary>
        /// <param name="lonFileSize">文件大小，未知时为 -1</param>
        public bool ProRecieveFile(string strUrl, string strSaveFilePath, long lonFileSize, HttpRequestOut hroOut, Dictionary<string, string> dicParameter)
        {
            return HttpHandle.PostFile(strUrl, dicParameter, strSaveFilePath, hroOut);
        }
    }
}
