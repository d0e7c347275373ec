using System.Windows.Documents;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 富文本中的一项：文字范围、所属的消息内容与选择方式
    /// </summary>
    public class RichTextItem
    {
        public enum RichTextSelectMode
        {
            TEXT_SELECT_NONE,
            TEXT_SELECT_ALL,
            TEXT_SELECT_START,
            TEXT_SELECT_MIDDLE,
            TEXT_SELECT_END
        }

        public TextRange Range { get; private set; }
        public MCMessageContent Content { get; private set; }
        public RichTextSelectMode SelectMode { get; private set; }

        public RichTextItem()
        {
        }

        public RichTextItem(TextRange trRange, MCMessageContent mcmcContent, RichTextSelectMode rtsmMode)
        {
            Range = trRange;
            Content = mcmcContent;
            SelectMode = rtsmMode;
        }
    }
}
