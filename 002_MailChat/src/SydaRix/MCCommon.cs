using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using MailKit;

namespace PelteRo
{
    public static class MCCommon
    {
        /// <summary>
        /// 邮件标记的名称，逗号分隔
        /// </summary>
        public static string ParseMessageFlags(MessageFlags flags)
        {
            return flags.ToString();
        }

        public static DBFlags ParseDBFlags(List<string> keywords)
        {
            return new DBFlags
            {
                Forwarded = keywords.Contains("$Forwarded"),
                MDNSent = keywords.Contains("$MDNSent"),
                Junk = keywords.Any(k => k == "$Junk" || k == "Junk"),
            };
        }

        /// <summary>
        /// HTML的纯文本：去掉标签与多余空白
        /// </summary>
        public static string GetPureContentFromBodyHtml(string strHtml)
        {
            string strText = Regex.Replace(strHtml ?? "", "<(script|style)[^>]*>.*?</\\1>|<[^>]+>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            return Regex.Replace(WebUtility.HtmlDecode(strText), "\\s+", " ").Trim();
        }
    }
}
