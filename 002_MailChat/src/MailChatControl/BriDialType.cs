namespace MailChatControl
{
    /// <summary>
    /// 通道拨打类型
    /// </summary>
    public enum BriDialType
    {
        None,
        DialOut,
        DialIn,
    }
}
