namespace MailChatControl
{
    /// <summary>
    /// 服务器推送的消息类型（None：不是这些类型，即沟通消息）
    /// </summary>
    public enum BaseServerMessageType
    {
        None,
        HINT,
        NOTICE,
        JITTER,
        REPEAL,
        GROUP,
        GROUP_SETTING_UPDATED,
    }
}
