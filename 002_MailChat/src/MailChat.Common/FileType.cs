namespace MailChat
{
    /// <summary>
    /// 文件的类别（FileHelper.GetImage 的图标）
    /// </summary>
    public enum FileType
    {
        Other,
        Picture,
    }
}
