namespace MailChatControl
{
    /// <summary>
    /// 磁盘器通道挂摘机状态
    /// </summary>
    public enum BriPhoneHookHangState
    {
        Hang,
        Hook,
    }
}
