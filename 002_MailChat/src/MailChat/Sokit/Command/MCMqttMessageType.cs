namespace MailChatControl
{
    /// <summary>
    /// MQTT消息类型：发布或订阅（收到）
    /// </summary>
    public enum MCMqttMessageType
    {
        None,
        Publish,
        Subscribe,
    }
}
