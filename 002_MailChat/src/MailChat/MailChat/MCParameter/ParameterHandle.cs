/*
 * Reads and writes entries of Properties.Settings.Default by key, turning the stored object into
 * text and parsing it as bool, double or long. Each getter has two forms. Without a default, a
 * null value or one that fails to parse gives the type's default, false or 0. With a default, that
 * same case gives the supplied value instead. Each setter assigns the value and then saves the
 * whole store, so later reads, including after a restart, see it.
 */
namespace MailChatControl
{
    /// <summary>
    /// 参数处理
    /// </summary>
    public static class ParameterHandle
    {
        #region 获取bool参数
        /// <summary>
        /// 获取bool参数
        /// </summary>
        /// <param name="strKey">键</param>
        public static bool GetParameterBool(string strKey)
        {
            bool blnValue;

            // A null stored value reaches TryParse as null, which fails and leaves blnValue false.
            // TryParse accepts "True" or "false" in any letter case, so "true" gives true while
            // "yes" or "1" gives false.
            bool.TryParse(Properties.Settings.Default[strKey] != null ? Properties.Settings.Default[strKey].ToString() : null, out blnValue);

            return blnValue;
        }

        /// <summary>
        /// 获取bool参数
        /// </summary>
        /// <param name="strKey">键</param>
        /// <param name="blnDefault">默认值</param>
        public static bool GetParameterBool(string strKey, bool blnDefault)
        {
            bool blnValue;

            // Only a failed parse falls back to the default. A stored "False" returns false even
            // when blnDefault is true, while null or "yes" returns blnDefault.
            if (bool.TryParse(Properties.Settings.Default[strKey] != null ? Properties.Settings.Default[strKey].ToString() : null, out blnValue) == false)
            {
                return blnDefault;
            }

            return blnValue;
        }
        #endregion

        #region 获取double参数
        /// <summary>
        /// 获取double参数
        /// </summary>
        /// <param name="strKey">键</param>
        public static double GetParameterDouble(string strKey)
        {
            double dbValue = 0;

            // double.TryParse reads the text with the current culture, so a stored "2.5" parses to
            // 2.5 only where the period is the decimal separator; any failure returns 0.
            double.TryParse(Properties.Settings.Default[strKey] != null ? Properties.Settings.Default[strKey].ToString() : null, out dbValue);

            return dbValue;
        }

        /// <summary>
        /// 获取double参数
        /// </summary>
        /// <param name="strKey">键</param>
        /// <param name="dbDefault">默认值</param>
        public static double GetParameterDouble(string strKey, double dbDefault)
        {
            double dbValue = 0;

            // The default replaces only a value that is null or fails to parse; a stored "0" is
            // returned as 0.
            if (double.TryParse(Properties.Settings.Default[strKey] != null ? Properties.Settings.Default[strKey].ToString() : null, out dbValue) == false)
            {
                return dbDefault;
            }

            return dbValue;
        }
        #endregion

        #region 获取长整型参数
        /// <summary>
        /// 获取长整型参数
        /// </summary>
        /// <param name="strKey">键</param>
        public static long GetParameterLong(string strKey)
        {
            long lonValue = 0;
            // Only whole numbers within the long range parse: "12" gives 12, while "12.0" or
            // "9223372036854775808" fails and gives 0.
            long.TryParse(Properties.Settings.Default[strKey] != null ? Properties.Settings.Default[strKey].ToString() : null, out lonValue);

            return lonValue;
        }

        /// <summary>
        /// 获取长整型参数
        /// </summary>
        /// <param name="strKey">键</param>
        /// <param name="lonDefault">默认值</param>
        public static long GetParameterLong(string strKey, long lonDefault)
        {
            long lonValue = 0;
            // With lonDefault 30, a stored "45" returns 45 and a stored "45.5" returns 30.
            if (long.TryParse(Properties.Settings.Default[strKey] != null ? Properties.Settings.Default[strKey].ToString() : null, out lonValue) == false)
            {
                return lonDefault;
            }

            return lonValue;
        }
        #endregion

        #region 获取字符串参数
        /// <summary>
        /// 获取字符串参数
        /// </summary>
        /// <param name="strKey">键</param>
        public static string GetParameterString(string strKey)
        {
            // The stored object's ToString text is returned as is; only a null value gives null,
            // so an empty string stays empty.
            return Properties.Settings.Default[strKey] != null ? Properties.Settings.Default[strKey].ToString() : null;
        }

        /// <summary>
        /// 获取字符串参数
        /// </summary>
        /// <param name="strKey">键</param>
        /// <param name="strDefault">默认值</param>
        public static string GetParameterString(string strKey, string strDefault)
        {
            // strDefault is used only for a null value, not for an empty string.
            return Properties.Settings.Default[strKey] != null ? Properties.Settings.Default[strKey].ToString() : strDefault;
        }
        #endregion

        #region 设置参数
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="strKey">键</param>
        /// <param name="blnValue">值</param>
        public static void SetParameter(string strKey, bool blnValue)
        {
            // The value is stored as a bool object and Save then writes the whole store, so each
            // call persists at once; the other SetParameter overloads follow the same two steps.
            Properties.Settings.Default[strKey] = blnValue;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="strKey">键</param>
        /// <param name="dbValue">值</param>
        public static void SetParameter(string strKey, double dbValue)
        {
            Properties.Settings.Default[strKey] = dbValue;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="strKey">键</param>
        /// <param name="lonValue">值</param>
        public static void SetParameter(string strKey, long lonValue)
        {
            Properties.Settings.Default[strKey] = lonValue;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="strKey">键</param>
        /// <param name="strValue">值</param>
        public static void SetParameter(string strKey, string strValue)
        {
            Properties.Settings.Default[strKey] = strValue;
            Properties.Settings.Default.Save();
        }
        #endregion
    }
}
