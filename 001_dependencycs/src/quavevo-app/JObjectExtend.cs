using System;
using Newtonsoft.Json.Linq;

namespace Tools
{
    public static class JObjectExtend
    {
        /// <summary>
        /// 尝试获取string，若失败会返回false
        /// </summary>
        public static bool TryGetString(this JObject joJson, string strProperty, out string strValue) { strValue = null; return default; }

        /// <summary>
        /// 获取string，若失败会返回null
        /// </summary>
        public static string GetString(this JObject joJson, string strProperty) { return null; }

        /// <summary>
        /// 获取string
        /// </summary>
        public static string GetString(this JObject joJson, string strProperty, string strDefault) { return null; }


        /// <summary>
        /// 尝试获取int，若失败会返回false
        /// </summary>
        public static bool TryGetInt(this JObject joJson, string strProperty, out int inValue) { inValue = 0; return default; }

        /// <summary>
        /// 获取int，若失败会返回0
        /// </summary>
        public static int GetInt(this JObject joJson, string strProperty) { return 0; }

        /// <summary>
        /// 获取int
        /// </summary>
        public static int GetInt(this JObject joJson, string strProperty, int inDefault) { return 0; }


        /// <summary>
        /// 尝试获取long，若失败会返回false
        /// </summary>
        public static bool TryGetLong(this JObject joJson, string strProperty, out long lonValue) { lonValue = 0; return default; }

        /// <summary>
        /// 获取long，若失败会返回0
        /// </summary>
        public static long GetLong(this JObject joJson, string strProperty) { return 0; }

        /// <summary>
        /// 获取long
        /// </summary>
        public static long GetLong(this JObject joJson, string strProperty, long lonDefault) { return 0; }


        /// <summary>
        /// 尝试获取float，若失败会返回false
        /// </summary>
        public static bool TryGetFloat(this JObject joJson, string strProperty, out float ftValue) { ftValue = 0; return default; }

        /// <summary>
        /// 获取float，若失败会返回0
        /// </summary>
        public static float GetFloat(this JObject joJson, string strProperty) { return 0; }

        /// <summary>
        /// 获取float
        /// </summary>
        public static float GetFloat(this JObject joJson, string strProperty, float ftDefault) { return 0; }


        /// <summary>
        /// 尝试获取double，若失败会返回false
        /// </summary>
        public static bool TryGetDouble(this JObject joJson, string strProperty, out double dbValue) { dbValue = 0; return default; }

        /// <summary>
        /// 获取double，若失败会返回0
        /// </summary>
        public static double GetDouble(this JObject joJson, string strProperty) { return 0; }

        /// <summary>
        /// 获取double
        /// </summary>
        public static double GetDouble(this JObject joJson, string strProperty, double dbDefault) { return 0; }


        /// <summary>
        /// 尝试获取bool，若失败会返回false
        /// </summary>
        public static bool TryGetBool(this JObject joJson, string strProperty, out bool blnValue) { blnValue = false; return default; }

        /// <summary>
        /// 获取bool
        /// </summary>
        public static bool GetBool(this JObject joJson, string strProperty) { return true; }

        /// <summary>
        /// 获取bool
        /// </summary>
        public static bool GetBool(this JObject joJson, string strProperty, bool blnDefault) { return true; }


        /// <summary>
        /// 尝试获取JObject，若失败会返回false
        /// </summary>
        public static bool TryGetJObject(this JObject joJson, string strProperty, out JObject joValue) { joValue = null; return default; }

        /// <summary>
        /// 获取JObject，若失败会返回null
        /// </summary>
        public static JObject GetJObject(this JObject joJson, string strProperty) { return null; }

        /// <summary>
        /// 尝试获取JArray，若失败会返回false
        /// </summary>
        public static bool TryGetJArray(this JObject joJson, string strProperty, out JArray jaValue) { jaValue = null; return default; }

        /// <summary>
        /// 获取JArray，若失败会返回null
        /// </summary>
        public static JArray GetJArray(this JObject joJson, string strProperty) { return null; }


        /// <summary>
        /// 当前JArray中是否存在给定的域名
        /// </summary>
        public static bool ExistString(this JArray jaDomain, string strValue, StringComparison sc) { return true; }

        /// <summary>
        /// 当前JArray中是否存在给定的版本
        /// </summary>
        public static bool ExistVersion(this JArray jaVersions, Version vVersions) { return true; }


        /// <summary>
        /// 当前JObject中是否存在指定的属性
        /// </summary>
        public static bool ExistProperty(this JObject joJson, string strProperty) { return true; }
    }
}
