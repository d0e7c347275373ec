namespace MailChatControl
{
    public static class MCMessageAdapter
    {
        /// <summary>
        /// 会话（id）的对方
        /// </summary>
        public static ChatParticipant GetChatParticipant(string strChatId)
        {
            return new ChatParticipant { ParticipantId = strChatId };
        }

        /// <summary>
        /// 毫秒时间戳转为秒
        /// </summary>
        public static long MC2OCTime(long lonTime)
        {
            return lonTime / 1000;
        }
    }
}
