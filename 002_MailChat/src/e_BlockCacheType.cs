namespace MailChatControl
{
    /// <summary>
    /// 缓存块的类型
    /// </summary>
    public enum e_BlockCacheType
    {
        Mail,
    }
}
