namespace MailChatControl
{
    /// <summary>
    /// 字符串比较与整理
    /// </summary>
    public static class MCTools
    {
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
