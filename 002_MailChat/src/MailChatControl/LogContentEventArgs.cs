using System;

namespace MailChatControl
{
    /// <summary>
    /// 协议日志的一段内容
    /// </summary>
    public class LogContentEventArgs : EventArgs
    {
        public LogContentEventArgs(string strContent)
        {
            Content = strContent;
        }

        public string Content { get; }
    }
}
