using System;
using System.IO;
using System.Linq;

namespace MailChatControl
{
    public static class MCEntity
    {
        /// <summary>
        /// 图片文件
        /// </summary>
        public static class Photo
        {
            private static readonly string[] EXTENSIONS = { ".jpg", ".jpeg", ".png", ".gif", ".bmp" };

            public static bool IsPicture(MCMessageFile mcmFile)
            {
                string strName = mcmFile.File == null ? null : mcmFile.File.Name;
                return strName != null && IsPictureFileName(strName);
            }

            /// <summary>
            /// 是否图片文件（按扩展名）
            /// </summary>
            public static bool IsPictureFileName(string strName)
            {
                return EXTENSIONS.Contains(Path.GetExtension(strName).ToLower());
            }

            /// <summary>
            /// 图片中是否识别出文字：没有文字识别，总为 false
            /// </summary>
            public static bool HasText(MCMessageFile mcmFile)
            {
                return false;
            }
        }
    }
}
