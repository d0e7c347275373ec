namespace MailChat
{
    /// <summary>
    /// 过滤结果被选中后要做的事
    /// </summary>
    public enum FilterSelectedFunction
    {
        None,
        Select
    }
}
