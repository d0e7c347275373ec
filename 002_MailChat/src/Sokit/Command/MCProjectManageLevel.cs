namespace MailChatControl
{
    /// <summary>
    /// 项目管理级别
    /// </summary>
    public enum MCProjectManageLevel
    {
        None,
        Manager,
    }
}
