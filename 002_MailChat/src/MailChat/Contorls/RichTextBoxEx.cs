using System.Windows.Controls;
using System.Windows.Documents;

namespace MailChat
{
    /// <summary>
    /// 可按文字读写内容的 RichTextBox（发送框）
    /// </summary>
    public class RichTextBoxEx : RichTextBox
    {
        /// <summary>
        /// 输入框的文字；设置时替换全部内容
        /// </summary>
        public string Text
        {
            get { return new TextRange(Document.ContentStart, Document.ContentEnd).Text.TrimEnd('\r', '\n'); }
            set
            {
                Document.Blocks.Clear();
                Document.Blocks.Add(new Paragraph(new Run(value ?? "")));
            }
        }
    }
}
