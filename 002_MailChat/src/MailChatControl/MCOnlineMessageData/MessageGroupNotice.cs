namespace MailChatControl
{
    /// <summary>
    /// 群事件：修改公告
    /// </summary>
    public static class MessageGroupNotice
    {
        public const string MemberGroupChatroomModifyNotice = "MemberGroupChatroomModifyNotice";
    }
}
