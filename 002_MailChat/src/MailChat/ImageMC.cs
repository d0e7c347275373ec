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
    public class ImageMC : Image, IDisposable
    {
        private MailChatControl.MCImage mImage;
        private int mRotate;

        /// <summary>
        /// 显示的图片数据：显示其本地图片
        /// </summary>
        public MailChatControl.MCImage Image
        {
            get { return mImage; }
            set
            {
                mImage = value;
                Show(false, Rect.Empty, mImage != null && File.Exists(mImage.ImagePath) ? mImage.ImagePath : null, Stretch.Fill);
            }
        }

        /// <summary>
        /// 图片的像素宽度（旋转后）
        /// </summary>
        public int PixelWidth
        {
            get { return !(Source is BitmapSource) ? 0 : mRotate % 180 == 0 ? ((BitmapSource)Source).PixelWidth : ((BitmapSource)Source).PixelHeight; }
        }

        /// <summary>
        /// 图片的像素高度（旋转后）
        /// </summary>
        public int PixelHeight
        {
            get { return !(Source is BitmapSource) ? 0 : mRotate % 180 == 0 ? ((BitmapSource)Source).PixelHeight : ((BitmapSource)Source).PixelWidth; }
        }

        /// <summary>
        /// 旋转角度（顺时针，度）
        /// </summary>
        public int Rotate
        {
            get { return mRotate; }
            set
            {
                mRotate = value;
                LayoutTransform = new RotateTransform(value);
            }
        }

        /// <summary>
        /// 显示（旋转后）的宽度与高度
        /// </summary>
        public int RcWidth
        {
            get { return (int)(mRotate % 180 == 0 ? Width : Height); }
            set { if (mRotate % 180 == 0) Width = value; else Height = value; }
        }

        public int RcHeight
        {
            get { return (int)(mRotate % 180 == 0 ? Height : Width); }
            set { if (mRotate % 180 == 0) Height = value; else Width = value; }
        }

        public void Dispose()
        {
            Source = null;
            mImage = null;
        }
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
