namespace MailChatControl
{
    /// <summary>
    /// 群事件：退出
    /// </summary>
    public static class MessageGroupLeave
    {
        public const string MemberGroupChatroomLeave = "MemberGroupChatroomLeave";
    }
}
