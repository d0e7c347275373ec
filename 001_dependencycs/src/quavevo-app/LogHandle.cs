using NLog;
using NLog.Config;
using NLog.Targets;
using System;

namespace Tools
{
    public class AppLog
    {
        // Log handle
        private static LogHandle mLogHandle;

        static AppLog()
        {
            mLogHandle = new LogHandle(FileHandle.LogsDirectory);
            mLogHandle.DefaultModel = Obfuscation.HL7c03f2fb(13496);
            mLogHandle.Encode = !FileHandle.DevelopMode;
            ConfigureLogging(FileHandle.LogsDirectory);
        }

        private static void ConfigureLogging(string strLogsDirectory) { }

        /// <summary>
        /// 记录一个异常的日志
        /// </summary>
        public static void Exception(string strModel, string strClassmethod, Exception ex) { }

        /// <summary>
        /// 记录一个异常的日志
        /// </summary>
        public static void Exception(string strModel, string strClassmethod, string strException) { }

        /// <summary>
        /// 记录日志
        /// </summary>
        public static void Log(string strModel, string strClassmethod, string text) { }
    }


    public class LogDecode
    {
        /// <summary>
        /// 解密日志文件，会保留原文件
        /// </summary>
        public static void Decode(string strEncodeFile, string strDecodeFile) { }
    }


    public class LogHandle
    {
        // NLog Logger
        private Logger mLogger;

        // default model, remark of log
        private string mDefaultModel;

        // LogsDirectory directory
        private string mLogsDirectory;

        // encode the log file
        private bool mEncode;

        /// <summary>
        /// 文件所在文件夹
        /// </summary>
        public string LogsDirectory { get => null; }

        /// <summary>
        /// 默认模块名
        /// </summary>
        public string DefaultModel { get => null; set { } }

        /// <summary>
        /// 是否加密
        /// </summary>
        public bool Encode { get => true; set { } }

        public LogHandle(string strLogsDirectory) { }

        /// <summary>
        /// 记录一个异常的日志
        /// </summary>
        public void Exception(string strClassmethod, Exception ex) { }

        /// <summary>
        /// 记录一个异常的日志
        /// </summary>
        public void Exception(string strModel, string strClassmethod, Exception ex) { }

        /// <summary>
        /// 记录一个异常的日志
        /// </summary>
        public void Exception(string strModel, string strClassmethod, string strException) { }

        /// <summary>
        /// 记录日志
        /// </summary>
        public void Log(string strModel, string strClassmethod, string text) { }

        // 使用NLog日志框架
        private void WriteLog(string strPath, LogLevel level, string text) { }
    }
}
