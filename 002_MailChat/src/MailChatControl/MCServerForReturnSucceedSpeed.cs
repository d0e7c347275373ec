namespace MailChatControl
{
    /// <summary>
    /// 重试请求的间隔快慢
    /// </summary>
    public enum MCServerForReturnSucceedSpeed
    {
        None,
        Low,
        Middle,
        High,
    }
}
