namespace Tools
{
    /// <summary>
    /// 图片文件的格式（Tools.Image.GetImageFormat）
    /// </summary>
    public enum ImageFormat
    {
        Unknown,
        BMP,
        GIF,
        JPG,
        PNG,
    }
}
