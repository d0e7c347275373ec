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
        /// 大小的文字（B、KB、MB、GB）
        /// </summary>
        public static string ConvertBytesSize(long lonBytes)
        {
            string[] arrUnits = { "B", "KB", "MB", "GB" };
            double dbSize = lonBytes;
            int inUnit = 0;
            for (; dbSize >= 1024 && inUnit < arrUnits.Length - 1; inUnit++)
            {
                dbSize /= 1024;
            }
            return dbSize.ToString(inUnit == 0 ? "0" : "0.##") + arrUnits[inUnit];
        }

        /// <summary>
        /// 时间戳（毫秒）作文件名：yyyyMMddHHmmssfff
        /// </summary>
        public static string ConvertTimeStampToLongFileName(long lonTimeStamp)
        {
            return System.DateTimeOffset.FromUnixTimeMilliseconds(lonTimeStamp).LocalDateTime.ToString("yyyyMMddHHmmssfff");
        }

        /// <summary>
        /// 深复制（经 Json）
        /// </summary>
        public static T Clone<T>(T tValue)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(Newtonsoft.Json.JsonConvert.SerializeObject(tValue));
        }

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
