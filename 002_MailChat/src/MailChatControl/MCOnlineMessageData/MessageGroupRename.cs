namespace MailChatControl
{
    /// <summary>
    /// 群事件：改名
    /// </summary>
    public static class MessageGroupRename
    {
        public const string MemberGroupChatroomRename = "MemberGroupChatroomRename";
    }
}
