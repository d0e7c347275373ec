using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using MailKit;

namespace PelteRo
{
    public static class MCCommon
    {
        public const string FONT_DEFAULT = "微软雅黑";
        public const double FONT_SIZE = 14;

        /// <summary>
        /// 复制的多条消息之间的分隔
        /// </summary>
        public const string CODING_SEPARATOR = "\r\n";

        /// <summary>
        /// 名为 strName 的第一个子控件（模板中的，如 PART_ContentHost）
        /// </summary>
        public static System.Windows.DependencyObject GetFirstVisualChild(System.Windows.DependencyObject dpParent, string strName)
        {
            if (dpParent is System.Windows.Controls.Control control)
            {
                control.ApplyTemplate();
                if (control.Template?.FindName(strName, control) is System.Windows.DependencyObject dpPart)
                {
                    return dpPart;
                }
            }
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(dpParent); i++)
            {
                System.Windows.DependencyObject dpChild = System.Windows.Media.VisualTreeHelper.GetChild(dpParent, i);
                if (dpChild is System.Windows.FrameworkElement fe && fe.Name == strName)
                {
                    return dpChild;
                }
                System.Windows.DependencyObject dpFound = GetFirstVisualChild(dpChild, strName);
                if (dpFound != null)
                {
                    return dpFound;
                }
            }
            return null;
        }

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
