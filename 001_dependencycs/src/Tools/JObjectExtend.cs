/*
 * Extension methods that read one property of a JObject as a typed value. Every TryGetX method
 * hands off to the private TryGet<T>, and each GetX overload returns what TryGet found or, on
 * failure, the caller's default or 0, false or null. ExistString and ExistVersion search a JArray
 * and return false for a null array, and ExistProperty likewise returns false for a null JObject,
 * whereas Contains calls ContainsKey on joJson directly and so needs a non-null object.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Tools
{
    /// <summary>
    /// ExistString counts only string tokens, so a numeric 5 in the array never matches "5";
    /// ExistVersion skips entries that VersionHandle.TryParse rejects and compares the parsed
    /// values with the Version == operator, which compares components rather than references.
    /// </summary>
    public static class JObjectExtend
    {
        /// <summary>
        /// 是否有此属性
        /// </summary>
        public static bool Contains(this JObject joJson, string strProperty) { return joJson.ContainsKey(strProperty); }

        /// <summary>
        /// 尝试获取string，若失败会返回false
        /// </summary>
        public static bool TryGetString(this JObject joJson, string strProperty, out string strValue) { return TryGet(joJson, strProperty, out strValue); }

        /// <summary>
        /// 获取string，若失败会返回null
        /// </summary>
        public static string GetString(this JObject joJson, string strProperty) { return joJson.TryGetString(strProperty, out string tValue) ? tValue : null; }

        /// <summary>
        /// 获取string
        /// </summary>
        public static string GetString(this JObject joJson, string strProperty, string strDefault) { return joJson.TryGetString(strProperty, out string tValue) ? tValue : strDefault; }


        /// <summary>
        /// 尝试获取int，若失败会返回false
        /// </summary>
        public static bool TryGetInt(this JObject joJson, string strProperty, out int inValue) { return TryGet(joJson, strProperty, out inValue); }

        /// <summary>
        /// 获取int，若失败会返回0
        /// </summary>
        public static int GetInt(this JObject joJson, string strProperty) { return joJson.TryGetInt(strProperty, out int tValue) ? tValue : 0; }

        /// <summary>
        /// 获取int
        /// </summary>
        public static int GetInt(this JObject joJson, string strProperty, int inDefault) { return joJson.TryGetInt(strProperty, out int tValue) ? tValue : inDefault; }


        /// <summary>
        /// 尝试获取long，若失败会返回false
        /// </summary>
        public static bool TryGetLong(this JObject joJson, string strProperty, out long lonValue) { return TryGet(joJson, strProperty, out lonValue); }

        /// <summary>
        /// 获取long，若失败会返回0
        /// </summary>
        public static long GetLong(this JObject joJson, string strProperty) { return joJson.TryGetLong(strProperty, out long tValue) ? tValue : 0; }

        /// <summary>
        /// 获取long
        /// </summary>
        public static long GetLong(this JObject joJson, string strProperty, long lonDefault) { return joJson.TryGetLong(strProperty, out long tValue) ? tValue : lonDefault; }


        /// <summary>
        /// 尝试获取float，若失败会返回false
        /// </summary>
        public static bool TryGetFloat(this JObject joJson, string strProperty, out float ftValue) { return TryGet(joJson, strProperty, out ftValue); }

        /// <summary>
        /// 获取float，若失败会返回0
        /// </summary>
        public static float GetFloat(this JObject joJson, string strProperty) { return joJson.TryGetFloat(strProperty, out float tValue) ? tValue : 0; }

        /// <summary>
        /// 获取float
        /// </summary>
        public static float GetFloat(this JObject joJson, string strProperty, float ftDefault) { return joJson.TryGetFloat(strProperty, out float tValue) ? tValue : ftDefault; }


        /// <summary>
        /// 尝试获取double，若失败会返回false
        /// </summary>
        public static bool TryGetDouble(this JObject joJson, string strProperty, out double dbValue) { return TryGet(joJson, strProperty, out dbValue); }

        /// <summary>
        /// 获取double，若失败会返回0
        /// </summary>
        public static double GetDouble(this JObject joJson, string strProperty) { return joJson.TryGetDouble(strProperty, out double tValue) ? tValue : 0; }

        /// <summary>
        /// 获取double
        /// </summary>
        public static double GetDouble(this JObject joJson, string strProperty, double dbDefault) { return joJson.TryGetDouble(strProperty, out double tValue) ? tValue : dbDefault; }


        /// <summary>
        /// 尝试获取bool，若失败会返回false
        /// </summary>
        public static bool TryGetBool(this JObject joJson, string strProperty, out bool blnValue) { return TryGet(joJson, strProperty, out blnValue); }

        /// <summary>
        /// 获取bool
        /// </summary>
        public static bool GetBool(this JObject joJson, string strProperty) { return joJson.TryGetBool(strProperty, out bool tValue) ? tValue : false; }

        /// <summary>
        /// 获取bool
        /// </summary>
        public static bool GetBool(this JObject joJson, string strProperty, bool blnDefault) { return joJson.TryGetBool(strProperty, out bool tValue) ? tValue : blnDefault; }


        /// <summary>
        /// 尝试获取JObject，若失败会返回false
        /// </summary>
        public static bool TryGetJObject(this JObject joJson, string strProperty, out JObject joValue) { return TryGet(joJson, strProperty, out joValue); }

        /// <summary>
        /// 获取JObject，若失败会返回null
        /// </summary>
        public static JObject GetJObject(this JObject joJson, string strProperty) { return joJson.TryGetJObject(strProperty, out JObject tValue) ? tValue : null; }

        /// <summary>
        /// 尝试获取JArray，若失败会返回false
        /// </summary>
        public static bool TryGetJArray(this JObject joJson, string strProperty, out JArray jaValue) { return TryGet(joJson, strProperty, out jaValue); }

        /// <summary>
        /// 获取JArray，若失败会返回null
        /// </summary>
        public static JArray GetJArray(this JObject joJson, string strProperty) { return joJson.TryGetJArray(strProperty, out JArray tValue) ? tValue : null; }


        /// <summary>
        /// 当前JArray中是否存在给定的域名
        /// </summary>
        public static bool ExistString(this JArray jaDomain, string strValue, StringComparison sc) { return jaDomain != null && jaDomain.Any(jtItem => jtItem.Type == JTokenType.String && string.Equals((string) jtItem, strValue, sc)); }

        /// <summary>
        /// 当前JArray中是否存在给定的版本
        /// </summary>
        public static bool ExistVersion(this JArray jaVersions, Version vVersions) { return jaVersions != null && jaVersions.Any(jtItem => VersionHandle.TryParse(jtItem.ToString(), out Version vItem) && vItem == vVersions); }


        /// <summary>
        /// 当前JObject中是否存在指定的属性
        /// </summary>
        public static bool ExistProperty(this JObject joJson, string strProperty) { return joJson != null && joJson.Property(strProperty) != null; }


        // 取属性值并转为T，属性不存在、为null或无法转换时返回false
        private static bool TryGet<T>(JObject joJson, string strProperty, out T tValue)
        {
            // Starting from default(T) means every false return leaves the out value as 0, false
            // or null.
            tValue = default(T);
            // A null object and an absent property both give a null token here, because the
            // JObject indexer returns null for a missing name.
            JToken jtValue = joJson == null ? null : joJson[strProperty];
            // An explicit JSON null counts as missing, so for {"a":null} GetInt("a", 5) returns 5
            // instead of trying to convert the null.
            if (jtValue == null || jtValue.Type == JTokenType.Null) { return false; }
            // When T is a token type such as JObject or JArray and the value already has that
            // type, the same token is handed back without any conversion.
            if (jtValue is T tToken) { tValue = tToken; return true; }
            // Other types go through Json.NET conversion: a string token "12" read as int gives
            // 12, while "abc" throws and the catch turns that into false.
            try { tValue = jtValue.ToObject<T>(); return true; }
            catch (Exception) { return false; }
        }
    }
}
