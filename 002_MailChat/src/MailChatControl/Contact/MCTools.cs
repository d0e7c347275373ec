namespace MailChatControl
{
    /// <summary>
    /// 字符串比较与整理、拼音排序
    /// </summary>
    public static partial class MCTools
    {
        /// <summary>
        /// 第一个字的拼音（小写）；空串时为 null
        /// </summary>
        public static string GetPinyinFirstWord(string strText)
        {
            strText = strText == null ? null : strText.Trim();
            return string.IsNullOrEmpty(strText) ? null : (string)StringHelper.GetPinyin(strText.Substring(0, 1));
        }

        /// <summary>
        /// 没有内容（null、空串或只有空白）
        /// </summary>
        public static bool StringIsNonsense(string strText)
        {
            return string.IsNullOrWhiteSpace(strText);
        }

        /// <summary>
        /// 按拼音比较（汉字按读音，其余按小写）
        /// </summary>
        public static int PinYinStringCompare(string strLeft, string strRight)
        {
            return string.CompareOrdinal(StringHelper.GetPinyin(strLeft), StringHelper.GetPinyin(strRight));
        }

        /// <summary>
        /// 小写字母 a–z
        /// </summary>
        public static bool isLetter(char chValue)
        {
            return chValue >= 'a' && chValue <= 'z';
        }

        public static bool StringEqual(string strLeft, string strRight)
        {
            return string.Equals(strLeft, strRight);
        }

        /// <summary>
        /// 比较字符串，blnEmptyIsNull 时 null 与空串相等
        /// </summary>
        public static bool StringEqual(string strLeft, string strRight, bool blnEmptyIsNull)
        {
            if (blnEmptyIsNull && string.IsNullOrEmpty(strLeft) && string.IsNullOrEmpty(strRight))
            {
                return true;
            }
            return string.Equals(strLeft, strRight);
        }

        /// <summary>
        /// 显示用的字符串：去掉首尾空白
        /// </summary>
        public static string ChatString(string strText)
        {
            return strText == null ? null : strText.Trim();
        }
    }
}
