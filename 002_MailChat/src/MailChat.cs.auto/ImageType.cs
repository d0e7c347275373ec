namespace MailChatControl
{
    /// <summary>
    /// 数据的类型（MCImage.Type）
    /// </summary>
    public enum ImageType
    {
        IMAGE,
    }
}
