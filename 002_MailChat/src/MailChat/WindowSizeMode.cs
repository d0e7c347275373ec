namespace MailChat
{
    /// <summary>
    /// 窗口尺寸模式（随图片大小）
    /// </summary>
    public enum WindowSizeMode
    {
        ImageMin,
        ImageNormal,
        ImageMax
    }
}
