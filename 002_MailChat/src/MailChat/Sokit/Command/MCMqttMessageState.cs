namespace MailChatControl
{
    /// <summary>
    /// MQTT消息状态
    /// </summary>
    public enum MCMqttMessageState
    {
        None,
        Publish,
        Subscribe,
        Timeout,
        Failed,
    }
}
