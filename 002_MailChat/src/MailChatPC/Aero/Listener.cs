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

        /// <summary>
        /// 打开着的会话记录
        /// </summary>
        public System.Collections.Generic.List<MailChatControl.MCChatMessageLog> UseMessageLogList { get; } = new System.Collections.Generic.List<MailChatControl.MCChatMessageLog>();

        /// <summary>
        /// 记录中的消息有变化（Protocol 的命令）：通知界面
        /// </summary>
        public void doUploadMessage(MailChatControl.MCChatMessageLog mccmlLog, MailChatControl.MCMessage msg, int inCommand)
        {
            notifyMessage(MailChatNotifyListener.MessageStatus.RICHTEXT_SCROOL_TO_MESSAGE, msg);
        }

        /// <summary>
        /// 通知多条消息（如转发）
        /// </summary>
        public void notifyMass(MailChatNotifyListener.MessageStatus msStatus, System.Collections.Generic.List<MailChatControl.MCMessage> listMessages)
        {
            notifyMessage(msStatus, listMessages);
        }

        public void notifyMessage(MailChatNotifyListener.MessageStatus msStatus, object objData)
        {
            MessageNotified?.Invoke(msStatus, objData);
        }
    }
}
