namespace MailChatControl
{
    /// <summary>
    /// 选中状态
    /// </summary>
    public enum MCCheckedState
    {
        Checked,
        Partly,
        Unchecked,
        UnChecked = Unchecked,
    }
}
