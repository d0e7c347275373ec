namespace MailChatControl
{
    /// <summary>
    /// 客户端状态
    /// </summary>
    public enum MCClientState
    {
        Online,
        Busy,
        Leave,
        Offline,
        Client_Off_Line,
        Client_On_Line,
        APP_NON,
    }
}
