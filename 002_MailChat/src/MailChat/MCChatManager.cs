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
        /// 接收文件：向下载地址提交参数，把成功的应答保存到 strSaveFilePath；保存后 hroOut 的状态为完成，失败时为出错
        /// </summary>
        /// <param name="lonFileSize">文件大小，未知时为 -1</param>
        public bool ProRecieveFile(string strUrl, string strSaveFilePath, long lonFileSize, HttpRequestOut hroOut, Dictionary<string, string> dicParameter)
        {
            bool blnResult = HttpHandle.PostFile(strUrl, dicParameter, strSaveFilePath, null);
            hroOut.State = blnResult ? HttpRequestState.Finish : HttpRequestState.Error;
            return blnResult;
        }
    }
}
