using System.Collections.Generic;
using System.Linq;
using ICU4N.Text;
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

        private static readonly object mPinyinLock = new object();
        private static Transliterator[] mPinyinTransliterators;

        /// <summary>
        /// 拼音（小写，不带声调）：每个读音一项，音节相连（张三 → zhangsan）；姓名读音在前，多音字的普通读音在后。
        /// 非汉字照原样小写。可作字符串（第一个读音）或读音列表使用，简拼见 PinyinList.JianPin
        /// </summary>
        public static PinyinList GetPinyin(string strText)
        {
            PinyinList listPinyin = new PinyinList();
            strText = strText ?? "";
            lock (mPinyinLock)
            {
                if (mPinyinTransliterators == null)
                {
                    mPinyinTransliterators = new Transliterator[] { Transliterator.GetInstance("Han-Latin/Names; Latin-ASCII; Lower"), Transliterator.GetInstance("Han-Latin; Latin-ASCII; Lower") };
                }
                foreach (Transliterator tlPinyin in mPinyinTransliterators)
                {
                    string[] saryWord = tlPinyin.Transliterate(strText).Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                    string strPinyin = string.Concat(saryWord);
                    if (!listPinyin.Contains(strPinyin))
                    {
                        listPinyin.Add(strPinyin);
                        listPinyin.JianPin.Add(new string(saryWord.Select(w => w[0]).ToArray()));
                    }
                }
            }
            return listPinyin;
        }

        /// <summary>
        /// 简拼：每个读音中各音节（词）的首字母
        /// </summary>
        public static List<string> GetJianPinMCMail(List<string> listPinyin)
        {
            PinyinList plPinyin = listPinyin as PinyinList;
            if (plPinyin != null)
            {
                return plPinyin.JianPin;
            }
            return listPinyin.Select(p => new string(p.Split(' ').Where(w => w.Length > 0).Select(w => w[0]).ToArray())).ToList();
        }

        /// <summary>
        /// 两个字符串相同（忽略首尾空白）
        /// </summary>
        public static bool IsStringSame(this string strLeft, string strRight)
        {
            return string.Equals((strLeft ?? "").Trim(), (strRight ?? "").Trim());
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
