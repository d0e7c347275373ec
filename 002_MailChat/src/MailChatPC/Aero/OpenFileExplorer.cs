using System;
using System.IO;
using System.Linq;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 媒体消息的文件对话框事件：选定位置后把媒体（图片、视频或文件）存到那里，已下载的复制，未下载的下载
    /// </summary>
    public class OpenFileExplorer : IFileDialogEvents
    {
        public MCMessageMedia Data { get; set; }

        public Action<MCMessageMedia> FrameWork { get; set; }

        public Action<MCMessageMedia> TransmitFinish { get; set; }

        public void OnFileOk(string strPath)
        {
            MCMediaItem mmiItem = Data.Media.Images.Concat(Data.Media.Videos).Concat(Data.Media.Files).FirstOrDefault();
            if (mmiItem == null)
            {
                return;
            }
            FrameWork?.Invoke(Data);
            if (File.Exists(mmiItem.LocalPath))
            {
                File.Copy(mmiItem.LocalPath, strPath, true);
            }
            else if (Tools.HttpTool.URLDownloadToFile(mmiItem.Url, strPath))
            {
                mmiItem.LocalPath = strPath;
                mmiItem.Download = true;
                mmiItem.State = MailChatControl.Transmit.TransmitState.TRANSMIT_SUCCESS;
            }
            TransmitFinish?.Invoke(Data);
        }
    }
}
