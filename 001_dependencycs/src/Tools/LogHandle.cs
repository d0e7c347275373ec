/*
 * AppLog owns one LogHandle for the logs directory and adds an NLog file target that writes each
 * message to the path carried in the event's LogFile property. LogHandle formats each entry as
 * time, [model], class.method and text, sends it to that day's file through a logger whose name
 * matches the target's rule, and, when Encode is on, writes it as one Base64 line of its UTF-8
 * bytes. LogDecode reverses that encoding line by line.
 */
using NLog;
using NLog.Config;
using NLog.Targets;
using System;
using System.IO;
using System.Text;

namespace Tools
{
    public class AppLog
    {
        // Log handle
        private static LogHandle mLogHandle;

        static AppLog()
        {
            mLogHandle = new LogHandle(FileHandle.LogsDirectory);
            // Format uses this name when a caller passes a null model.
            mLogHandle.DefaultModel = Obfuscation.HL7c03f2fb(13496);
            // Entries are Base64-encoded except in develop mode.
            mLogHandle.Encode = !FileHandle.DevelopMode;
            ConfigureLogging(FileHandle.LogsDirectory);
        }

        private static void ConfigureLogging(string strLogsDirectory)
        {
            FileHandle.CreateDirectories(strLogsDirectory);
            // Adds to any configuration already loaded instead of replacing it, so existing NLog
            // rules keep working.
            LoggingConfiguration lcConfig = LogManager.Configuration ?? new LoggingConfiguration();
            // The file name is read from each event, so this one target serves every day's file.
            FileTarget ftTarget = new FileTarget(typeof(LogHandle).FullName)
            {
                FileName = "${event-properties:item=LogFile}",
                Layout = "${message}",
                Encoding = System.Text.Encoding.UTF8,
                KeepFileOpen = false,
            };
            // The rule matches only the logger named after LogHandle, the name LogHandle's
            // constructor asks for, at every level from Trace to Fatal.
            lcConfig.AddRule(LogLevel.Trace, LogLevel.Fatal, ftTarget, typeof(LogHandle).FullName);
            // Assigning the configuration applies it to loggers already created, including the one
            // made by the LogHandle constructed above.
            LogManager.Configuration = lcConfig;
        }

        /// <summary>
        /// 记录一个异常的日志
        /// </summary>
        public static void Exception(string strModel, string strClassmethod, Exception ex) { mLogHandle.Exception(strModel, strClassmethod, ex); }

        /// <summary>
        /// 记录一个异常的日志
        /// </summary>
        public static void Exception(string strModel, string strClassmethod, string strException) { mLogHandle.Exception(strModel, strClassmethod, strException); }

        /// <summary>
        /// 记录日志
        /// </summary>
        public static void Log(string strModel, string strClassmethod, string text) { mLogHandle.Log(strModel, strClassmethod, text); }
    }


    public class LogDecode
    {
        /// <summary>
        /// 解密日志文件，会保留原文件
        /// </summary>
        public static void Decode(string strEncodeFile, string strDecodeFile)
        {
            StringBuilder sbText = new StringBuilder();
            using (StreamReader srReader = new StreamReader(new FileStream(strEncodeFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                string strLine;
                while ((strLine = srReader.ReadLine()) != null)
                {
                    // Blank lines are skipped; a line that is not valid Base64 throws
                    // FormatException, and because writing happens only after the loop, no output
                    // file is produced then.
                    if (strLine.Length > 0) { sbText.AppendLine(Encoding.UTF8.GetString(Convert.FromBase64String(strLine))); }
                }
            }
            File.WriteAllText(strDecodeFile, sbText.ToString(), Encoding.UTF8);
        }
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
        public string LogsDirectory { get => mLogsDirectory; }

        /// <summary>
        /// 默认模块名
        /// </summary>
        public string DefaultModel { get => mDefaultModel; set { mDefaultModel = value; } }

        /// <summary>
        /// 是否加密
        /// </summary>
        public bool Encode { get => mEncode; set { mEncode = value; } }

        public LogHandle(string strLogsDirectory)
        {
            mLogsDirectory = strLogsDirectory;
            mLogger = LogManager.GetLogger(typeof(LogHandle).FullName);
        }

        /// <summary>
        /// 记录一个异常的日志
        /// </summary>
        public void Exception(string strClassmethod, Exception ex) { Exception(mDefaultModel, strClassmethod, ex); }

        /// <summary>
        /// 记录一个异常的日志
        /// </summary>
        public void Exception(string strModel, string strClassmethod, Exception ex) { Exception(strModel, strClassmethod, ex == null ? "" : ex.ToString()); }

        /// <summary>
        /// 记录一个异常的日志
        /// </summary>
        public void Exception(string strModel, string strClassmethod, string strException) { WriteLog(LogFile(), LogLevel.Error, Format(strModel, strClassmethod, strException)); }

        /// <summary>
        /// 记录日志
        /// </summary>
        public void Log(string strModel, string strClassmethod, string text) { WriteLog(LogFile(), LogLevel.Info, Format(strModel, strClassmethod, text)); }

        // 当天的日志文件
        private string LogFile() { return Path.Combine(mLogsDirectory, DateTime.Now.ToString("yyyy-MM-dd") + ".log"); }

        // 一条日志：时间 [模块] 类.方法: 内容
        private string Format(string strModel, string strClassmethod, string text) { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + (strModel ?? mDefaultModel) + "] " + strClassmethod + ": " + text; }

        // 使用NLog日志框架
        // 加密时每条日志为一行Base64
        private void WriteLog(string strPath, LogLevel level, string text)
        {
            // Example: "hi" becomes UTF-8 bytes 0x68 0x69 and is logged as "aGk="; Base64 has no
            // line breaks, so a multi-line exception text stays on one line, as LogDecode needs.
            LogEventInfo leiEvent = new LogEventInfo(level, mLogger.Name, mEncode ? Convert.ToBase64String(Encoding.UTF8.GetBytes(text)) : text);
            leiEvent.Properties["LogFile"] = strPath;
            mLogger.Log(leiEvent);
        }
    }
}
