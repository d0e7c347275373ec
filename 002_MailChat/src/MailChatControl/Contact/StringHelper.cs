using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace MailChatControl
{
    /// <summary>
    /// 字符串处理：邮箱域名、拼音、JSON 布尔
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// 邮箱的域名（小写），strPrefix 为 @ 前的部分
        /// </summary>
        public static string GetDomain(string strMail, out string strPrefix)
        {
            int inAt = strMail.LastIndexOf('@');
            strPrefix = inAt < 0 ? strMail : strMail.Substring(0, inAt);
            return inAt < 0 ? "" : strMail.Substring(inAt + 1).ToLower();
        }

        /// <summary>
        /// 拼音（没有汉字拼音表：小写原文）；可作字符串或读音列表使用
        /// </summary>
        public static PinyinList GetPinyin(string strText)
        {
            PinyinList listPinyin = new PinyinList();
            listPinyin.Add((strText ?? "").ToLower());
            return listPinyin;
        }

        /// <summary>
        /// 简拼：每个读音中各词的首字母
        /// </summary>
        public static List<string> GetJianPinMCMail(List<string> listPinyin)
        {
            return listPinyin.Select(p => new string(p.Split(' ').Where(w => w.Length > 0).Select(w => w[0]).ToArray())).ToList();
        }

        /// <summary>
        /// JSON 数组的第一个值作布尔
        /// </summary>
        public static bool JArrayToBoolean(JArray jaValue)
        {
            return jaValue != null && jaValue.Count > 0 && DBHelper.GetBoolean(((JValue)jaValue[0]).Value);
        }
    }
}
