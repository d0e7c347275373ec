namespace MailTalk
{
    /// <summary>
    /// 后台加载的状态
    /// </summary>
    public enum MCThreadState
    {
        Start,
        End,
    }
}
