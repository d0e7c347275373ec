using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 界面的辅助方法
    /// </summary>
    public static class Ex
    {
        /// <summary>
        /// 本地图片文件的图片源，没有文件时为 null
        /// </summary>
        public static ImageSource GetImageSource(MCPath mcpPath)
        {
            if (mcpPath.IfDone() == MCPath.Done.Invalid || !System.IO.File.Exists(mcpPath.Get()))
            {
                return null;
            }
            BitmapImage bmp = new BitmapImage();
            bmp.BeginInit();
            bmp.CacheOption = BitmapCacheOption.OnLoad;
            bmp.UriSource = new Uri(System.IO.Path.GetFullPath(mcpPath.Get()));
            bmp.EndInit();
            return bmp;
        }
    }
}
