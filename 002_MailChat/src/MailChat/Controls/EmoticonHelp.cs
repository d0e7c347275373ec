using System;
using System.IO;

namespace MailChat
{
    /// <summary>
    /// 程序带的图标库
    /// </summary>
    public static class EmoticonHelp
    {
        /// <summary>
        /// 图标库文件夹（程序旁的 Emoticon）：文件类型图标为“扩展名.png”
        /// </summary>
        public static string Library
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Emoticon"); }
        }
    }
}
