using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 界面的辅助方法
    /// </summary>
    public static class Ex
    {
        /// <summary>
        /// 本地图片文件的图片源，没有文件时为 null
        /// </summary>
        public static ImageSource GetImageSource(MCPath mcpPath)
        {
            if (mcpPath.IfDone() == MCPath.Done.Invalid || !System.IO.File.Exists(mcpPath.Get()))
            {
                return null;
            }
            BitmapImage bmp = new BitmapImage();
            bmp.BeginInit();
            bmp.CacheOption = BitmapCacheOption.OnLoad;
            bmp.UriSource = new Uri(System.IO.Path.GetFullPath(mcpPath.Get()));
            bmp.EndInit();
            return bmp;
        }
    
        /// <summary>
        /// 群公告等消息文字的最大宽度
        /// </summary>
        public const double MAX_NOTICE_WIDTH = 400;

        /// <summary>
        /// 在 TextBlock 中显示消息的摘要
        /// </summary>
        public static void ShowMessage(MCMessage msg, TextBlock tbText)
        {
            tbText.Text = msg.ToAbstract();
        }

        /// <summary>
        /// 显示消息文字（表情代码显示为表情图片）
        /// </summary>
        public static void SetText(RichTextBlock rtbText, string strText, MCMessage msg)
        {
            rtbText.LoadText(strText, msg);
        }

        /// <summary>
        /// 选 @ 的联系人：为要显示的联系人
        /// </summary>
        public static MCContact ShowContactSelectDialog(MCContact mcToShow, string strTitle, MCAccount mcaAccount)
        {
            return mcToShow;
        }

        /// <summary>
        /// 引用消息：会话的发送框显示引用
        /// </summary>
        public static void SetQuoteMessage(MCMessage msg)
        {
            msg.Chat.QuoteMessageId = msg.MessageId;
            SendMessageControl.GetChatControl(msg.Chat)?.UpdateQuote();
        }

        public static void SetClipboard(string strText)
        {
            Clipboard.SetText(strText);
        }

        /// <summary>
        /// 在浏览器中搜索文字（. 与 ~ 也编码，地址才通过 OpenUrl2 的检查）
        /// </summary>
        public static void Search(string strText)
        {
            Tools.WebHandle.OpenUrl2("https://www.baidu.com/s?wd=" + Uri.EscapeDataString(strText).Replace(".", "%2E").Replace("~", "%7E"));
        }

        /// <summary>
        /// 有焦点的会话界面（没有时为第一个）
        /// </summary>
        public static ChatMessageControl SessionWindow
        {
            get
            {
                var listControls = Application.Current.Windows.OfType<Window>().SelectMany(w => Utilits.GetVisualChildCollection<ChatMessageControl>(w)).ToList();
                return listControls.FirstOrDefault(c => c.IsKeyboardFocusWithin) ?? listControls.FirstOrDefault();
            }
        }
    }
}
