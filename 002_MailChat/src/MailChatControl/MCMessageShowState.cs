namespace MailChatControl
{
    /// <summary>
    /// 消息显示状态
    /// </summary>
    public enum MCMessageShowState
    {
        None,
        SUCCESS,
        FAIL,
        State0,
    }
}
