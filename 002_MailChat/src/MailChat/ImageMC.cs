using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MailChat
{
    /// <summary>
    /// 图片控件：按地址（本地路径或网址）显示图片，可裁剪
    /// </summary>
    public class ImageMC : Image
    {
        public static readonly DependencyProperty ImageTypeProperty = DependencyProperty.Register(
            "ImageType", typeof(IMEnum), typeof(ImageMC), new PropertyMetadata(null));

        /// <summary>
        /// 图片类型
        /// </summary>
        public IMEnum ImageType
        {
            get { return (IMEnum)GetValue(ImageTypeProperty); }
            set { SetValue(ImageTypeProperty, value); }
        }

        /// <summary>
        /// 显示图片
        /// </summary>
        /// <param name="showLoading">加载时先清空原图</param>
        /// <param name="rcCrop">裁剪区域，Rect.Empty 为整张图</param>
        /// <param name="strUrl">本地路径或网址</param>
        /// <param name="stretch">拉伸方式</param>
        /// <summary>
        /// 显示的图片（同 Source）
        /// </summary>
        public ImageSource ImageSource
        {
            get { return this.Source; }
            set { this.Source = value; }
        }

        public void Show(bool showLoading, Rect rcCrop, string strUrl, Stretch stretch)
        {
            this.Stretch = stretch;
            if (showLoading || string.IsNullOrEmpty(strUrl))
            {
                this.Source = null;
            }
            if (string.IsNullOrEmpty(strUrl))
            {
                return;
            }
            Uri uri;
            if (!Uri.TryCreate(strUrl, UriKind.Absolute, out uri))
            {
                uri = new Uri(Path.GetFullPath(strUrl));
            }
            BitmapImage bmp = new BitmapImage();
            bmp.BeginInit();
            bmp.CacheOption = BitmapCacheOption.OnLoad;
            bmp.UriSource = uri;
            bmp.EndInit();
            if (rcCrop.IsEmpty || bmp.IsDownloading)
            {
                this.Source = bmp;
            }
            else
            {
                this.Source = new CroppedBitmap(bmp, new Int32Rect((int)rcCrop.X, (int)rcCrop.Y, (int)rcCrop.Width, (int)rcCrop.Height));
            }
        }
    }
}
