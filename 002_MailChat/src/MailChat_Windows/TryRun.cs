using System;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 执行并记录其异常
    /// </summary>
    public static class TryRun
    {
        public static void DoWork(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                MCLog.Exception("TryRun.DoWork", "", ex);
            }
        }
    }
}
