using System.Text;
using MailChatControl;

namespace MailChat.Sokit
{
    public static class EmojiMap
    {
        /// <summary>
        /// 文本消息的HTML：Unicode 表情（UTF-16 代理对）为字符实体，其它字符经HTML编码
        /// </summary>
        public static string Utf16ToHtml(MCMessageText mcmText)
        {
            string strText = mcmText.Text ?? "";
            StringBuilder sbResult = new StringBuilder();
            for (int i = 0; i < strText.Length; i++)
            {
                if (char.IsHighSurrogate(strText[i]) && i + 1 < strText.Length && char.IsLowSurrogate(strText[i + 1]))
                {
                    sbResult.Append("&#x" + char.ConvertToUtf32(strText[i], strText[i + 1]).ToString("X") + ";");
                    i++;
                }
                else
                {
                    sbResult.Append(System.Web.HttpUtility.HtmlEncode(strText[i].ToString()));
                }
            }
            return sbResult.ToString();
        }
    }
}
