/*
 * Reads one property from raw JSON text: each method first turns the whole string into a JObject
 * with TryParse and then hands it to the matching JObjectExtend reader, so the text is parsed
 * again on every call. Text that is null, empty, malformed or not a JSON object makes TryParse
 * fail, and the method then returns its default, 0, false or null without throwing. The TryGetX
 * methods set their out value to default before parsing, so it is defined even when the && stops
 * at a failed parse.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tools
{
    /// <summary>
    /// Example: GetInt("{\"n\":\"7\"}", "n") parses the object, finds the string "7" and converts
    /// it to 7, while GetInt("[1]", "n", 9) returns 9 because a top-level array cannot be read as a
    /// JObject and parsing fails.
    /// </summary>
    public static class JsonHandle
    {
        /// <summary>
        /// 尝试获取string，若失败会返回false
        /// </summary>
        public static bool TryGetString(string strJson, string strProperty, out string strValue) { strValue = default; return TryParse(strJson, out JObject joJson) && joJson.TryGetString(strProperty, out strValue); }

        /// <summary>
        /// 获取string，若失败会返回null
        /// </summary>
        public static string GetString(string strJson, string strProperty) { return TryParse(strJson, out JObject joJson) ? joJson.GetString(strProperty) : null; }

        /// <summary>
        /// 获取string
        /// </summary>
        public static string GetString(string strJson, string strProperty, string strDefault) { return TryParse(strJson, out JObject joJson) ? joJson.GetString(strProperty, strDefault) : strDefault; }


        /// <summary>
        /// 尝试获取int，若失败会返回false
        /// </summary>
        public static bool TryGetInt(string strJson, string strProperty, out int inValue) { inValue = default; return TryParse(strJson, out JObject joJson) && joJson.TryGetInt(strProperty, out inValue); }

        /// <summary>
        /// 获取int，若失败会返回0
        /// </summary>
        public static int GetInt(string strJson, string strProperty) { return TryParse(strJson, out JObject joJson) ? joJson.GetInt(strProperty) : 0; }

        /// <summary>
        /// 获取int
        /// </summary>
        public static int GetInt(string strJson, string strProperty, int inDefault) { return TryParse(strJson, out JObject joJson) ? joJson.GetInt(strProperty, inDefault) : inDefault; }


        /// <summary>
        /// 尝试获取long，若失败会返回false
        /// </summary>
        public static bool TryGetLong(string strJson, string strProperty, out long lonValue) { lonValue = default; return TryParse(strJson, out JObject joJson) && joJson.TryGetLong(strProperty, out lonValue); }

        /// <summary>
        /// 获取long，若失败会返回0
        /// </summary>
        public static long GetLong(string strJson, string strProperty) { return TryParse(strJson, out JObject joJson) ? joJson.GetLong(strProperty) : 0; }

        /// <summary>
        /// 获取long
        /// </summary>
        public static long GetLong(string strJson, string strProperty, long lonDefault) { return TryParse(strJson, out JObject joJson) ? joJson.GetLong(strProperty, lonDefault) : lonDefault; }


        /// <summary>
        /// 尝试获取float，若失败会返回false
        /// </summary>
        public static bool TryGetFloat(string strJson, string strProperty, out float ftValue) { ftValue = default; return TryParse(strJson, out JObject joJson) && joJson.TryGetFloat(strProperty, out ftValue); }

        /// <summary>
        /// 获取float，若失败会返回0
        /// </summary>
        public static float GetFloat(string strJson, string strProperty) { return TryParse(strJson, out JObject joJson) ? joJson.GetFloat(strProperty) : 0; }

        /// <summary>
        /// 获取float
        /// </summary>
        public static float GetFloat(string strJson, string strProperty, float ftDefault) { return TryParse(strJson, out JObject joJson) ? joJson.GetFloat(strProperty, ftDefault) : ftDefault; }


        /// <summary>
        /// 尝试获取double，若失败会返回false
        /// </summary>
        public static bool TryGetDouble(string strJson, string strProperty, out double dbValue) { dbValue = default; return TryParse(strJson, out JObject joJson) && joJson.TryGetDouble(strProperty, out dbValue); }

        /// <summary>
        /// 获取double，若失败会返回0
        /// </summary>
        public static double GetDouble(string strJson, string strProperty) { return TryParse(strJson, out JObject joJson) ? joJson.GetDouble(strProperty) : 0; }

        /// <summary>
        /// 获取double
        /// </summary>
        public static double GetDouble(string strJson, string strProperty, double dbDefault) { return TryParse(strJson, out JObject joJson) ? joJson.GetDouble(strProperty, dbDefault) : dbDefault; }


        /// <summary>
        /// 尝试获取bool，若失败会返回false
        /// </summary>
        public static bool TryGetBool(string strJson, string strProperty, out bool blnValue) { blnValue = default; return TryParse(strJson, out JObject joJson) && joJson.TryGetBool(strProperty, out blnValue); }

        /// <summary>
        /// 获取bool
        /// </summary>
        public static bool GetBool(string strJson, string strProperty) { return TryParse(strJson, out JObject joJson) ? joJson.GetBool(strProperty) : false; }

        /// <summary>
        /// 获取bool
        /// </summary>
        public static bool GetBool(string strJson, string strProperty, bool blnDefault) { return TryParse(strJson, out JObject joJson) ? joJson.GetBool(strProperty, blnDefault) : blnDefault; }


        /// <summary>
        /// 获取JObject，若失败会返回null
        /// </summary>
        public static JObject GetJObject(string strJson, string strProperty) { return TryParse(strJson, out JObject joJson) ? joJson.GetJObject(strProperty) : null; }

        /// <summary>
        /// 获取JArray，若失败会返回null
        /// </summary>
        public static JArray GetJArray(string strJson, string strProperty) { return TryParse(strJson, out JObject joJson) ? joJson.GetJArray(strProperty) : null; }


        /// <summary>
        /// 尝试获取JObject，若失败会返回false
        /// </summary>
        public static bool TryParse(string strJson, out JObject joJson)
        {
            // GetValue<JObject> gives null for null or empty text and whenever deserialization
            // throws, so the null check below covers those failures.
            joJson = strJson.GetValue<JObject>();
            return joJson != null;
        }


        /// <summary>
        /// 把JSON文本转为T，若失败会返回默认值
        /// </summary>
        public static T GetValue<T>(this string strJson)
        {
            // Null or empty text returns default(T) without calling Json.NET;
            // DateParseHandling.None keeps date-like strings as plain string tokens, so GetString
            // returns their exact text rather than a reformatted DateTime; any exception,
            // including from malformed JSON, becomes default(T).
            try { return string.IsNullOrEmpty(strJson) ? default(T) : JsonConvert.DeserializeObject<T>(strJson, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }); }
            catch (Exception) { return default(T); }
        }
    }
}
