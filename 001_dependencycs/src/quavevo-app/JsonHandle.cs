using Newtonsoft.Json.Linq;

namespace Tools
{
    public static class JsonHandle
    {
        /// <summary>
        /// 尝试获取string，若失败会返回false
        /// </summary>
        public static bool TryGetString(string strJson, string strProperty, out string strValue) { strValue = null; return default; }

        /// <summary>
        /// 获取string，若失败会返回null
        /// </summary>
        public static string GetString(string strJson, string strProperty) { return null; }

        /// <summary>
        /// 获取string
        /// </summary>
        public static string GetString(string strJson, string strProperty, string strDefault) { return null; }


        /// <summary>
        /// 尝试获取int，若失败会返回false
        /// </summary>
        public static bool TryGetInt(string strJson, string strProperty, out int inValue) { inValue = 0; return default; }

        /// <summary>
        /// 获取int，若失败会返回0
        /// </summary>
        public static int GetInt(string strJson, string strProperty) { return 0; }

        /// <summary>
        /// 获取int
        /// </summary>
        public static int GetInt(string strJson, string strProperty, int inDefault) { return 0; }


        /// <summary>
        /// 尝试获取long，若失败会返回false
        /// </summary>
        public static bool TryGetLong(string strJson, string strProperty, out long lonValue) { lonValue = 0; return default; }

        /// <summary>
        /// 获取long，若失败会返回0
        /// </summary>
        public static long GetLong(string strJson, string strProperty) { return 0; }

        /// <summary>
        /// 获取long
        /// </summary>
        public static long GetLong(string strJson, string strProperty, long lonDefault) { return 0; }


        /// <summary>
        /// 尝试获取float，若失败会返回false
        /// </summary>
        public static bool TryGetFloat(string strJson, string strProperty, out float ftValue) { ftValue = 0; return default; }

        /// <summary>
        /// 获取float，若失败会返回0
        /// </summary>
        public static float GetFloat(string strJson, string strProperty) { return 0; }

        /// <summary>
        /// 获取float
        /// </summary>
        public static float GetFloat(string strJson, string strProperty, float ftDefault) { return 0; }


        /// <summary>
        /// 尝试获取double，若失败会返回false
        /// </summary>
        public static bool TryGetDouble(string strJson, string strProperty, out double dbValue) { dbValue = 0; return default; }

        /// <summary>
        /// 获取double，若失败会返回0
        /// </summary>
        public static double GetDouble(string strJson, string strProperty) { return 0; }

        /// <summary>
        /// 获取double
        /// </summary>
        public static double GetDouble(string strJson, string strProperty, double dbDefault) { return 0; }


        /// <summary>
        /// 尝试获取bool，若失败会返回false
        /// </summary>
        public static bool TryGetBool(string strJson, string strProperty, out bool blnValue) { blnValue = false; return default; }

        /// <summary>
        /// 获取bool
        /// </summary>
        public static bool GetBool(string strJson, string strProperty) { return true; }

        /// <summary>
        /// 获取bool
        /// </summary>
        public static bool GetBool(string strJson, string strProperty, bool blnDefault) { return true; }


        /// <summary>
        /// 获取JObject，若失败会返回null
        /// </summary>
        public static JObject GetJObject(string strJson, string strProperty) { return null; }

        /// <summary>
        /// 获取JArray，若失败会返回null
        /// </summary>
        public static JArray GetJArray(string strJson, string strProperty) { return null; }


        /// <summary>
        /// 尝试获取JObject，若失败会返回false
        /// </summary>
        public static bool TryParse(string strJson, out JObject joJson) { joJson = null; return default; }
    }
}
