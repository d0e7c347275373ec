using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace SydaRix
{
    /// <summary>
    /// 联系人窗口的标题：头部是联系人的头像（显示名的首字）
    /// </summary>
    public class ContactTitleControl : ContentControl
    {
        public readonly Head head = new Head();

        public ContactTitleControl()
        {
            this.Content = head;
        }

        public class Head : StackPanel
        {
            public readonly MailChat.ContactIconControl cicIcon = new MailChat.ContactIconControl { Width = 32, Height = 32 };

            public Head()
            {
                this.Children.Add(cicIcon);
            }
        }
    }

    /// <summary>
    /// 选中的联系人（另一联系人被选中时为它）
    /// </summary>
    public class ContactSelectedControl : ContentControl
    {
        public MCContactItem cicSelected { get; set; }
    }

    public static class BitmapImageExtension
    {
        /// <summary>
        /// 存为 PNG 文件（文件夹不存在时创建）
        /// </summary>
        public static void SaveAs(this BitmapImage biImage, string strPath)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(strPath));
            PngBitmapEncoder pbeEncoder = new PngBitmapEncoder();
            pbeEncoder.Frames.Add(BitmapFrame.Create(biImage));
            using (FileStream fs = File.Create(strPath))
            {
                pbeEncoder.Save(fs);
            }
        }
    }
}
