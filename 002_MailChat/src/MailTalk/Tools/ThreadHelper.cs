using System;

namespace MailTalk.Tools
{
    /// <summary>
    /// 线程的使用
    /// </summary>
    public static class ThreadHelper
    {
        /// <summary>
        /// 在当前线程上执行，不新开线程
        /// </summary>
        public static void ExcuteByNoNewThread(Action action)
        {
            action();
        }
    }
}
