namespace MailChatControl
{
    /// <summary>
    /// 会话类型（MCChat.ChatType 的值）
    /// </summary>
    public static class MCChatType
    {
        public static readonly MCMessageType UNIT = MCMessageType.UNIT;
        public static readonly MCMessageType GROUP = MCMessageType.GroupMessage;
    }
}
