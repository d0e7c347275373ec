/*
 * Parses text into an enum value ignoring case and surrounding whitespace, returning false with
 * default(T) instead of throwing, also for null text.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Tools
{
    public static class EnumHandle
    {
        /// <summary>
        /// 尝试获取枚举，若失败会返回false
        /// </summary>
        public static bool TryParse<T>(string strEnum, out T eEnum)
        {
            eEnum = default;
            try { eEnum = (T) Enum.Parse(typeof(T), strEnum.Trim(), true); return true; }
            catch (Exception) { return false; }
        }
    }
}
