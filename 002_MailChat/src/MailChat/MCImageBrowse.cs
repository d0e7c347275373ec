namespace MailChatControl
{
    /// <summary>
    /// 查看本地的图片文件（收到的图片文件）：图片查看窗口 ImageReadWindow
    /// </summary>
    public class MCImageBrowse : MailChat.ImageReadWindow
    {
        public string FilePath
        {
            get { return Image == null ? null : Image.ImagePath; }
            set { Image = new MCImage(value); }
        }
    }
}
