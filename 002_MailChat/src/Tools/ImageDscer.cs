namespace Tools
{
    /// <summary>
    /// 图片文字识别：本程序没有识别服务（stand-in），识别的文本为空
    /// </summary>
    public static class ImageDscer
    {
        public static string OCR_Image(string strImagePath)
        {
            return string.Empty;
        }
    }
}
