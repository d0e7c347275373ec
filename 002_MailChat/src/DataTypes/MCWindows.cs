using System;

namespace MailChatControl
{
    /// <summary>
    /// 窗口的刷新通知（未读数等变化后）
    /// </summary>
    public class MCWindows
    {
        public event EventHandler Refreshed;

        public void Refresh()
        {
            Refreshed?.Invoke(this, EventArgs.Empty);
        }
    }
}
