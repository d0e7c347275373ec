using System;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using MailChatControl;

namespace Tools
{
    /// <summary>
    /// 图片文件的处理：格式、图片记录、略缩图、加载中与空白图片的路径
    /// </summary>
    public static class Image
    {
        /// <summary>
        /// 由文件头判断图片格式
        /// </summary>
        public static ImageFormat GetImageFormat(string strPath)
        {
            if (strPath == null || !File.Exists(strPath))
            {
                return ImageFormat.Unknown;
            }
            byte[] arHead = new byte[4];
            using (FileStream fs = File.OpenRead(strPath))
            {
                fs.Read(arHead, 0, arHead.Length);
            }
            if (arHead[0] == 'G' && arHead[1] == 'I' && arHead[2] == 'F')
                return ImageFormat.GIF;
            if (arHead[0] == 0x89 && arHead[1] == 'P' && arHead[2] == 'N' && arHead[3] == 'G')
                return ImageFormat.PNG;
            if (arHead[0] == 0xFF && arHead[1] == 0xD8)
                return ImageFormat.JPG;
            if (arHead[0] == 'B' && arHead[1] == 'M')
                return ImageFormat.BMP;
            return ImageFormat.Unknown;
        }

        /// <summary>
        /// 图片文件的 MD5
        /// </summary>
        public static string GetMD5(string strPath)
        {
            using (MD5 md5 = MD5.Create())
            using (FileStream fs = File.OpenRead(strPath))
            {
                return BitConverter.ToString(md5.ComputeHash(fs)).Replace("-", "").ToLower();
            }
        }

        /// <summary>
        /// 从图片文件创建图片表的行（MD5、路径、名字、大小、宽高），返回行的主键
        /// </summary>
        public static string CreateRecord(string strImagePath)
        {
            using (System.Drawing.Image imImage = System.Drawing.Image.FromFile(strImagePath))
            {
                return MailChat.MailChatCenter.InsertImageRecord(GetMD5(strImagePath), strImagePath, Path.GetFileName(strImagePath),
                    new FileInfo(strImagePath).Length, imImage.Width, imImage.Height).ToString();
            }
        }

        /// <summary>
        /// 还没有下载的图片：宽高为原图的空白位图（MD5.bmp）
        /// </summary>
        public static void CreateWindowsBMP(string strMD5, long lonLength, int inWidth, int inHeight)
        {
            string strPath = MailChatConst.GetImagePath(strMD5) + ".bmp";
            Directory.CreateDirectory(Path.GetDirectoryName(strPath));
            using (Bitmap bmBlank = new Bitmap(Math.Max(1, inWidth), Math.Max(1, inHeight)))
            {
                bmBlank.Save(strPath, System.Drawing.Imaging.ImageFormat.Bmp);
            }
        }

        /// <summary>
        /// 图片的略缩图路径
        /// </summary>
        public static string GetBreviaryImagePath(string strImagePath)
        {
            return Path.Combine(MailChatConst.ImageDirectory, "breviary", Path.GetFileName(strImagePath));
        }

        /// <summary>
        /// 图片加载中显示的图片的路径（文件夹已创建）
        /// </summary>
        public static string GetLoadingImagePath(string strImagePath)
        {
            string strFolder = Directory.CreateDirectory(Path.Combine(MailChatConst.ImageDirectory, "loading")).FullName;
            return Path.Combine(strFolder, Path.GetFileName(strImagePath) + ".png");
        }

        /// <summary>
        /// 生成图片（strImagePath 的）略缩图：宽度不超过 MCUnit.MAX_SCREEN_WIDTH 的 PNG，返回其路径
        /// </summary>
        public static string CreateBreviary(System.Drawing.Image imImage, string strImagePath)
        {
            string strBreviaryPath = GetBreviaryImagePath(strImagePath);
            int inWidth = Math.Min(imImage.Width, MCUnit.MAX_SCREEN_WIDTH);
            int inHeight = Math.Max(1, imImage.Height * inWidth / imImage.Width);
            Directory.CreateDirectory(Path.GetDirectoryName(strBreviaryPath));
            using (Bitmap bmBreviary = new Bitmap(imImage, inWidth, inHeight))
            {
                bmBreviary.Save(strBreviaryPath, System.Drawing.Imaging.ImageFormat.Png);
            }
            return strBreviaryPath;
        }
    }
}
