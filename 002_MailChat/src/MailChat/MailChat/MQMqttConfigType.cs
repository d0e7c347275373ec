namespace MailChatControl.MQOss
{
    /// <summary>
    /// MQTT配置类型
    /// </summary>
    public enum MQMqttConfigType
    {
        MQMqttConfigTypeNone,
        MQMqttConfigTypeMqtt,
    }
}
