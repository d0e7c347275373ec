namespace MailChatControl.Transmit
{
    /// <summary>
    /// 媒体文件的传输状态
    /// </summary>
    public enum TransmitState
    {
        TRANSMIT_NONE,
        TRANSMITTING,
        TRANSMIT_SUCCESS,
        TRANSMIT_FAIL,
    }
}
