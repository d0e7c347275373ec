namespace MailChatResource
{
    /// <summary>
    /// 网络状态（MCMailApp.Config.NetworkType）
    /// </summary>
    public enum NetworkType
    {
        Connect,
        Disconnect,
    }
}
