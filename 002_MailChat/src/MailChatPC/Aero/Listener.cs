using System;

namespace MailChat
{
    /// <summary>
    /// 消息界面的通知：界面的各部分由此互相通知（状态与对象）
    /// </summary>
    public class Listener
    {
        private static readonly Listener mInstance = new Listener();

        public static Listener Is()
        {
            return mInstance;
        }

        public event Action<MailChatNotifyListener.MessageStatus, object> MessageNotified;

        public void notifyMessage(MailChatNotifyListener.MessageStatus msStatus, object objData)
        {
            MessageNotified?.Invoke(msStatus, objData);
        }
    }
}
