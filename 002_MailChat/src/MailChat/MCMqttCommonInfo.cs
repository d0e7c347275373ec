namespace MailChatControl
{
    /// <summary>
    /// MQTT主题的公共部分
    /// </summary>
    public static class MCMqttCommonInfo
    {
        /// <summary>
        /// 客户端主题（后接用户id）
        /// </summary>
        public static string mTopicClient = "eip/email/client";
    }
}
