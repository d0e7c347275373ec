namespace MailChat
{
    /// <summary>
    /// 富文本中的一项（RichTextBlock.PrepareItem 的参数；其成员由聊天界面给出）
    /// </summary>
    public class RichTextItem
    {
    }
}
