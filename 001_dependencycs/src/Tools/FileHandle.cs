using System;
using System.Diagnostics;
using System.IO;

namespace Tools
{
    /// <summary>
    /// 程序文件与文件夹的位置（程序所在文件夹下）
    /// </summary>
    public static class FileHandle
    {
        /// <summary>
        /// 配置文件
        /// </summary>
        public static string SettingsIni
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.ini"); }
        }

        /// <summary>
        /// 语言包文件夹
        /// </summary>
        public static string LangDirectory
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Lang"); }
        }

        /// <summary>
        /// 日志文件夹
        /// </summary>
        public static string LogsDirectory
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs"); }
        }

        /// <summary>
        /// 开发模式（附加了调试器），此时日志不加密
        /// </summary>
        public static bool DevelopMode
        {
            get { return Debugger.IsAttached; }
        }

        /// <summary>
        /// 创建文件夹（含上级）
        /// </summary>
        public static void CreateDirectories(string strDirectory)
        {
            if (!Directory.Exists(strDirectory))
            {
                Directory.CreateDirectory(strDirectory);
            }
        }
    }
}
