namespace PelteRo
{
    /// <summary>
    /// 界面文字与网页邮箱语言
    /// </summary>
    public static class PageCulture
    {
        public static string GetValueByKey(string strSection, string strKey)
        {
            return GetValueByFilter(strSection + "." + strKey);
        }

        /// <summary>
        /// 语言资源中的文字，没有时为键本身
        /// </summary>
        public static string GetValueByFilter(string strKey)
        {
            return SydaRix.Lang.Strings.ResourceManager.GetString(strKey, SydaRix.Lang.Strings.Culture) ?? strKey;
        }

        /// <summary>
        /// 网页邮箱的语言参数
        /// </summary>
        public static string StrGetEmailLanguage(string strLanguage)
        {
            return strLanguage != null && strLanguage.ToLower().StartsWith("en") ? "en_US" : "zh_CN";
        }
    }
}
