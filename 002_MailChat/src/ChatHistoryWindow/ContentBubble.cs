using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SydaRix
{
    public enum ChatContentBubbleAlginType
    {
        Left,
        Right
    }

    /// <summary>
    /// 聊天记录的消息气泡：显示 HTML 的文字
    /// </summary>
    public class ContentBubble : Border
    {
        public ContentBubble(ChatContentBubbleAlginType cbatAlign, string strHtml, bool blnSelected)
        {
            HorizontalAlignment = cbatAlign == ChatContentBubbleAlginType.Left ? HorizontalAlignment.Left : HorizontalAlignment.Right;
            Margin = new Thickness(10, 4, 10, 4);
            Padding = new Thickness(8, 4, 8, 4);
            CornerRadius = new CornerRadius(4);
            Background = new SolidColorBrush(cbatAlign == ChatContentBubbleAlginType.Left ? Color.FromRgb(0xF5, 0xF5, 0xF5) : Color.FromRgb(0xCF, 0xE8, 0xFC));
            Child = new TextBlock { Text = PelteRo.MCCommon.GetPureContentFromBodyHtml(strHtml.Replace("<br/>", "\n")), TextWrapping = TextWrapping.Wrap, MaxWidth = 400 };
        }
    }

    /// <summary>
    /// 本地图片的画刷
    /// </summary>
    public class OpenImageBrush
    {
        private ImageBrush mBrush;

        public OpenImageBrush(string strPath)
        {
            mBrush = new ImageBrush(MailChat.Ex.GetImageSource(new MailChatControl.MCPath(strPath))) { Stretch = Stretch.UniformToFill };
        }

        public static explicit operator Brush(OpenImageBrush oibBrush)
        {
            return oibBrush.mBrush;
        }
    }

    /// <summary>
    /// 文件读取
    /// </summary>
    public static class StreamLineReader
    {
        /// <summary>
        /// 从流的当前位置读一行（blnUtf8 为 false 时按系统编码），到末尾时为 null
        /// </summary>
        public static string ReadLine(System.IO.Stream stream, bool blnUtf8, bool blnKeepLineBreak)
        {
            System.Collections.Generic.List<byte> listBytes = new System.Collections.Generic.List<byte>();
            int inByte;
            while ((inByte = stream.ReadByte()) != -1 && inByte != '\n')
            {
                listBytes.Add((byte)inByte);
            }
            if (inByte == -1 && listBytes.Count == 0)
            {
                return null;
            }
            string strLine = (blnUtf8 ? System.Text.Encoding.UTF8 : System.Text.Encoding.Default).GetString(listBytes.ToArray());
            return blnKeepLineBreak ? strLine + "\n" : strLine.TrimEnd('\r');
        }
    }
}
