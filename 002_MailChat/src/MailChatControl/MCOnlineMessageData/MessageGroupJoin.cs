namespace MailChatControl
{
    /// <summary>
    /// 群事件：加入
    /// </summary>
    public static class MessageGroupJoin
    {
        public const string MemberGroupChatroomJoin = "MemberGroupChatroomJoin";
    }
}
