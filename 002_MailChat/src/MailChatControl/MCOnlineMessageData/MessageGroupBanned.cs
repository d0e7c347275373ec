namespace MailChatControl
{
    /// <summary>
    /// 群事件：禁言
    /// </summary>
    public static class MessageGroupBanned
    {
        public const string MemberGroupChatroomBanned = "MemberGroupChatroomBanned";
    }
}
