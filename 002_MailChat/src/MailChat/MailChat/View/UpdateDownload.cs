using System;
using System.IO;
using System.Net;
using System.Threading;
using Tools;

namespace MailChatControl
{
    /// <summary>
    /// 下载更新安装程序（后台线程），进度写入 MCUpdate.HroOut
    /// </summary>
    public class UpdateDownload
    {
        private string mUrl;
        private Thread mThread;
        private bool mStop;

        public UpdateDownload(string strUrl)
        {
            mUrl = strUrl;
        }

        /// <summary>
        /// 保存的文件名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 保存的路径（用户数据目录下的 Update）
        /// </summary>
        public string Path
        {
            get
            {
                return System.IO.Path.Combine(AppConfig.UserProfile, "Update", FileName);
            }
        }

        /// <summary>
        /// 开始下载
        /// </summary>
        public void TimerBegin()
        {
            HttpRequestOut hroOut = MCUpdate.Instance.HroOut;
            mThread = new Thread(delegate ()
            {
                try
                {
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
                    using (FileStream fsFile = File.Create(Path))
                    using (WebResponse wrResponse = WebRequest.Create(mUrl).GetResponse())
                    using (Stream sResponse = wrResponse.GetResponseStream())
                    {
                        byte[] biBuffer = new byte[81920];
                        int inRead;
                        hroOut.State = HttpRequestState.Downloading;
                        while (mStop == false && (inRead = sResponse.Read(biBuffer, 0, biBuffer.Length)) > 0)
                        {
                            fsFile.Write(biBuffer, 0, inRead);
                            hroOut.DownloadLength += inRead;
                            if (wrResponse.ContentLength > 0)
                            {
                                hroOut.Progress = (int)(hroOut.DownloadLength * hroOut.MaxValue / wrResponse.ContentLength);
                            }
                        }
                    }
                    hroOut.State = mStop ? HttpRequestState.Error : HttpRequestState.Finish;
                }
                catch (Exception ex)
                {
                    Log.Error(ex.ToString());
                    hroOut.State = HttpRequestState.Error;
                    MCUpdate.Instance.DownloadFailureHint = "下载更新失败：" + ex.Message;
                    MCUpdate.Instance.Forced = false;
                }
            });
            mThread.IsBackground = true;
            mThread.Start();
        }

        /// <summary>
        /// 结束下载
        /// </summary>
        public void TimerEnd()
        {
            mStop = true;
            mThread.Join();
        }
    }
}
