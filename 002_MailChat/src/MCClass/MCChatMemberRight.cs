namespace MailChatControl
{
    /// <summary>
    /// 群聊成员的权限
    /// </summary>
    public enum MCChatMemberRight
    {
        Member,
        Manager,
    }
}
