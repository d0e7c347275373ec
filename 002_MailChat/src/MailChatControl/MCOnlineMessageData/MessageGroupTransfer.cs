namespace MailChatControl
{
    /// <summary>
    /// 群事件：转让
    /// </summary>
    public static class MessageGroupTransfer
    {
        public const string MemberGroupChatroomTransfer = "MemberGroupChatroomTransfer";
    }
}
