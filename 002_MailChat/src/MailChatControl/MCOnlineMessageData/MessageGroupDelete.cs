namespace MailChatControl
{
    /// <summary>
    /// 群事件：解散
    /// </summary>
    public static class MessageGroupDelete
    {
        public const string MemberGroupChatroomDelete = "MemberGroupChatroomDelete";
    }
}
