namespace MailChatControl
{
    /// <summary>
    /// MQTT断开原因
    /// </summary>
    public enum MCMqttDisconnectCause
    {
        None,
        Disconnect,
        ConnectionClosed,
        ConnectFailed,
    }
}
