namespace MailChatControl
{
    /// <summary>
    /// 群事件：踢出
    /// </summary>
    public static class MessageGroupKickout
    {
        public const string MemberGroupChatroomKickout = "MemberGroupChatroomKickout";
    }
}
