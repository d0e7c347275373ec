using System;
using Tools;

namespace MailChatControl
{
    /// <summary>
    /// 界面的任务通知：打开群名未定的会话时
    /// </summary>
    public class MCTaskSystem
    {
        public event EventHandler<EventArgs<MCChat>> QunMing;

        public void MCChat_QunMing(object sender, MCChat mccChat)
        {
            QunMing?.Invoke(sender, new EventArgs<MCChat>(mccChat));
        }
    }
}
