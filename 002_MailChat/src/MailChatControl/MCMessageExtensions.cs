using Tools;

namespace MailChatControl
{
    public static class MCMessageExtensions
    {
        extension(MCMessage msg)
        {
            /// <summary>
            /// 是否已释放
            /// </summary>
            public MCFreeState FreeState
            {
                get { return msg.IsDisposed ? MCFreeState.Free : MCFreeState.NotFree; }
            }

            /// <summary>
            /// 消息所在聊天的消息，不在聊天中时为 null
            /// </summary>
            public SafeList<MCMessage> Messages
            {
                get { return msg.Chat == null ? null : msg.Chat.Messages; }
            }
        }
    }
}
