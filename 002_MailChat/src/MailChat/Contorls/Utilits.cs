using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 界面辅助：查找子控件、保存剪贴板图片
    /// </summary>
    public static class Utilits
    {
        public static List<T> GetVisualChildCollection<T>(DependencyObject parent) where T : DependencyObject
        {
            List<T> listChildren = new List<T>();
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T tChild)
                {
                    listChildren.Add(tChild);
                }
                listChildren.AddRange(GetVisualChildCollection<T>(child));
            }
            return listChildren;
        }

        /// <summary>
        /// 剪贴板图片存为临时文件，返回其路径
        /// </summary>
        public static string SaveClipboardImageToFile(BitmapSource bsImage, ImageFormat ifFormat)
        {
            string strPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "." + ifFormat.ToString().ToLowerInvariant());
            BitmapEncoder beEncoder = ifFormat.Equals(ImageFormat.Jpeg) ? new JpegBitmapEncoder() : (BitmapEncoder)new PngBitmapEncoder();
            beEncoder.Frames.Add(BitmapFrame.Create(bsImage));
            using (FileStream fs = File.Create(strPath))
            {
                beEncoder.Save(fs);
            }
            return strPath;
        }
    }

    public static class MCDataHelper
    {
        /// <summary>
        /// 剪贴板图片的格式：有 PNG 数据时为 PNG，否则为位图（存为 PNG），没有图片时为 null
        /// </summary>
        public static ImageFormat GetClipboardImageFormat()
        {
            return Clipboard.ContainsImage() ? ImageFormat.Png : null;
        }

        public static Regex ComplieRegex(string strPattern)
        {
            return new Regex(strPattern, RegexOptions.Compiled);
        }
    }

    /// <summary>
    /// 系统：剪贴板文件、截屏
    /// </summary>
    public static class Api
    {
        public static void getClipBoardFilePath(out string strPath)
        {
            var listFiles = Clipboard.GetFileDropList();
            strPath = listFiles.Count > 0 ? listFiles[0] : null;
        }

        /// <summary>
        /// 截取整个屏幕放到剪贴板
        /// </summary>
        public static void GetScreenCap()
        {
            System.Drawing.Rectangle rcScreen = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(rcScreen.Width, rcScreen.Height))
            {
                using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
                {
                    g.CopyFromScreen(rcScreen.Location, System.Drawing.Point.Empty, rcScreen.Size);
                }
                System.Windows.Forms.Clipboard.SetImage(bmp);
            }
        }
    }

    public static class MCEnvironment
    {
        public static class OperatingSystem
        {
            public static bool IsX64
            {
                get { return Environment.Is64BitOperatingSystem; }
            }
        }
    }

    public static class StringHandlingTool
    {
        /// <summary>
        /// 是否为 Base64 文字，是时 strText 为其 UTF-8 内容
        /// </summary>
        public static bool IsBase64String(string strBase64, out string strText)
        {
            strText = null;
            if (string.IsNullOrEmpty(strBase64) || strBase64.Length % 4 != 0 || !Regex.IsMatch(strBase64, "^[A-Za-z0-9+/]+={0,2}$"))
            {
                return false;
            }
            try
            {
                strText = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(strBase64));
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        public static bool IsNullOrWhiteSpace(this string strText)
        {
            return string.IsNullOrWhiteSpace(strText);
        }

        /// <summary>
        /// 去掉文字开头的 strPrefix
        /// </summary>
        public static string SeparatePrefix(this string strText, string strPrefix, StringComparison scComparison)
        {
            return strText.StartsWith(strPrefix, scComparison) ? strText.Substring(strPrefix.Length) : strText;
        }
    }

    /// <summary>
    /// 发送框的设置：表情可用；站点用户的表情带下载地址
    /// </summary>
    public static class ConstantTool
    {
        public static bool IsEnbaleEmoji = true;

        public static class SiteConfig
        {
            public static bool IsSiteUser = false;
        }
    }

    /// <summary>
    /// 右下角的提示
    /// </summary>
    public static class Peek_Thumbnail
    {
        public static void show(string strTitle, string strText)
        {
            SimpleWarningWindow.ShowSimpleWarning(strTitle + "：" + strText);
        }
    }

    public static class Service
    {
        public static void WriteErrorLog(string strMessage)
        {
            Tools.Log.Error(strMessage);
        }
    }

    /// <summary>
    /// 自定义表情：图片存在用户数据目录的 Emoticon 中（EmojiWindow.GetEmojiResources）
    /// </summary>
    public static class ResourcesRegistration
    {
        public static void RegisterImage(string strName, string strFilePath)
        {
            string strPath = Path.Combine(AppConfig.UserProfile, "Emoticon", strName);
            Directory.CreateDirectory(Path.GetDirectoryName(strPath));
            File.Copy(strFilePath, strPath, true);
        }
    }

    /// <summary>
    /// 选择文件的对话框（WPF 的打开文件对话框）
    /// </summary>
    public class MCOpenFileDialog
    {
        private Microsoft.Win32.OpenFileDialog mDialog = new Microsoft.Win32.OpenFileDialog();

        public bool EnsurePathExists
        {
            get { return mDialog.CheckPathExists; }
            set { mDialog.CheckPathExists = value; }
        }

        public bool EnsureReadOnly
        {
            get { return mDialog.ReadOnlyChecked; }
            set { mDialog.ReadOnlyChecked = value; }
        }

        public string InitialDirectory
        {
            get { return mDialog.InitialDirectory; }
            set { mDialog.InitialDirectory = value; }
        }

        public bool Multiselect
        {
            get { return mDialog.Multiselect; }
            set { mDialog.Multiselect = value; }
        }

        public string Filter
        {
            get { return mDialog.Filter; }
            set { mDialog.Filter = value; }
        }

        public string FileName
        {
            get { return mDialog.FileName; }
        }

        public string[] FileNames
        {
            get { return mDialog.FileNames; }
        }

        public bool? ShowDialog()
        {
            return mDialog.ShowDialog();
        }
    }
}
