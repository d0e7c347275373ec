namespace MailChat
{
    /// <summary>
    /// 过滤框的事件：文字改变、上、下、回车、取消
    /// </summary>
    public enum FilterEventType
    {
        Text,
        Up,
        Down,
        Enter,
        Esc
    }
}
