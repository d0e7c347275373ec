namespace MailChatControl
{
    /// <summary>
    /// 发出消息的状态（MCMqttMessage.State 的值）：创建、发送中、出错
    /// </summary>
    public static class MCState
    {
        public const MCMqttMessageState Created = MCMqttMessageState.None;
        public const MCMqttMessageState Sending = MCMqttMessageState.Publish;
        public const MCMqttMessageState Error = MCMqttMessageState.Failed;
    }
}
