using System.Globalization;

namespace Tools
{
    /// <summary>
    /// 用于处理配置文件的相关功能
    /// </summary>
    public class AppIni
    {
        // default section
        public static string mDefaultSection;

        // config ini handle
        private static IniHandle mIniHandle;

        /// <summary>
        /// Runs once, before the first use of any AppIni member, so the handle and the default
        /// section are set before any getter or setter reaches them; an exception thrown here
        /// surfaces as a TypeInitializationException on every later access to AppIni.
        /// </summary>
        static AppIni()
        {
            // Stores the default section name from a lookup call and binds the single IniHandle to
            // the path in FileHandle.SettingsIni; all reads and writes through AppIni share this
            // one handle.
            mDefaultSection = Obfuscation.HL7c03f2fb(13332); mIniHandle = new IniHandle(FileHandle.SettingsIni);
            // Keeps the handle's own default section equal to the value just stored, although
            // AppIni's overloads always pass a section name explicitly.
            mIniHandle.DefaultSection = mDefaultSection;
        }

        /// <summary>
        /// Read-only view of the section that every overload without a strSection argument passes
        /// on; GetString(key) asks for this section with null as the default.
        /// </summary>
        public static string DefaultSection { get { return mDefaultSection; } }

        /// <summary>
        /// 获取字符型配置，若不存在会返回null
        /// </summary>
        public static string GetString(string strKey) { return GetString(mDefaultSection, strKey, null); }

        /// <summary>
        /// 获取字符型配置
        /// </summary>
        public static string GetString(string strKey, string strDefault) { return GetString(mDefaultSection, strKey, strDefault); }

        /// <summary>
        /// 获取字符型配置
        /// </summary>
        public static string GetString(string strSection, string strKey, string strDefault) { return mIniHandle.GetString(strSection, strKey, strDefault); }


        /// <summary>
        /// 获取整型配置，若不存在会返回0
        /// </summary>
        public static int GetInt(string strKey) { return GetInt(mDefaultSection, strKey, 0); }

        /// <summary>
        /// 获取整型配置
        /// </summary>
        public static int GetInt(string strKey, int inDefault) { return GetInt(mDefaultSection, strKey, inDefault); }

        /// <summary>
        /// 获取整型配置
        /// </summary>
        public static int GetInt(string strSection, string strKey, int inDefault) { return int.TryParse(GetString(strSection, strKey, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out int inValue) ? inValue : inDefault; }


        /// <summary>
        /// 获取长整型配置，若不存在会返回0
        /// </summary>
        public static long GetLong(string strKey) { return GetLong(mDefaultSection, strKey, 0); }

        /// <summary>
        /// 获取长整型配置
        /// </summary>
        public static long GetLong(string strKey, long lonDefault) { return GetLong(mDefaultSection, strKey, lonDefault); }

        /// <summary>
        /// 获取长整型配置
        /// </summary>
        public static long GetLong(string strSection, string strKey, long lonDefault) { return long.TryParse(GetString(strSection, strKey, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out long lonValue) ? lonValue : lonDefault; }


        /// <summary>
        /// 获取浮点型配置，若不存在会返回0
        /// </summary>
        public static double GetDouble(string strKey) { return GetDouble(mDefaultSection, strKey, 0); }

        /// <summary>
        /// 获取浮点型配置
        /// </summary>
        public static double GetDouble(string strKey, double dbDefault) { return GetDouble(mDefaultSection, strKey, dbDefault); }

        /// <summary>
        /// 获取浮点型配置
        /// </summary>
        public static double GetDouble(string strSection, string strKey, double dbDefault) { return double.TryParse(GetString(strSection, strKey, null), NumberStyles.Float, CultureInfo.InvariantCulture, out double dbValue) ? dbValue : dbDefault; }


        /// <summary>
        /// 获取单浮点型配置，若不存在会返回0
        /// </summary>
        public static float GetFloat(string strKey) { return GetFloat(mDefaultSection, strKey, 0); }

        /// <summary>
        /// 获取单浮点型配置
        /// </summary>
        public static float GetFloat(string strKey, float ftDefault) { return GetFloat(mDefaultSection, strKey, ftDefault); }

        /// <summary>
        /// 获取单浮点型配置
        /// </summary>
        public static float GetFloat(string strSection, string strKey, float ftDefault) { return float.TryParse(GetString(strSection, strKey, null), NumberStyles.Float, CultureInfo.InvariantCulture, out float ftValue) ? ftValue : ftDefault; }


        /// <summary>
        /// 获取布尔型配置
        /// </summary>
        public static bool GetBool(string strKey) { return GetBool(mDefaultSection, strKey, false); }

        /// <summary>
        /// 获取布尔型配置
        /// </summary>
        public static bool GetBool(string strKey, bool blnDefault) { return GetBool(mDefaultSection, strKey, blnDefault); }

        /// <summary>
        /// 获取布尔型配置
        /// </summary>
        public static bool GetBool(string strSection, string strKey, bool blnDefault) { return bool.TryParse(GetString(strSection, strKey, null), out bool blnValue) ? blnValue : blnDefault; }


        /// <summary>
        /// 设置字符型配置
        /// </summary>
        public static void SetString(string strKey, string strValue) { SetString(mDefaultSection, strKey, strValue); }

        /// <summary>
        /// 设置字符型配置
        /// </summary>
        public static void SetString(string strSection, string strKey, string strValue) { mIniHandle.SetString(strSection, strKey, strValue); }


        /// <summary>
        /// 设置整型配置
        /// </summary>
        public static void SetInt(string strKey, int inValue) { SetInt(mDefaultSection, strKey, inValue); }

        /// <summary>
        /// 设置整型配置
        /// </summary>
        public static void SetInt(string strSection, string strKey, int inValue) { SetString(strSection, strKey, inValue.ToString(CultureInfo.InvariantCulture)); }


        /// <summary>
        /// 设置长整型配置
        /// </summary>
        public static void SetLong(string strKey, long lonValue) { SetLong(mDefaultSection, strKey, lonValue); }

        /// <summary>
        /// 设置长整型配置
        /// </summary>
        public static void SetLong(string strSection, string strKey, long lonValue) { SetString(strSection, strKey, lonValue.ToString(CultureInfo.InvariantCulture)); }


        /// <summary>
        /// 设置浮点型配置
        /// </summary>
        public static void SetDouble(string strKey, double dbValue) { SetDouble(mDefaultSection, strKey, dbValue); }

        /// <summary>
        /// 设置浮点型配置
        /// </summary>
        public static void SetDouble(string strSection, string strKey, double dbValue) { SetString(strSection, strKey, dbValue.ToString("R", CultureInfo.InvariantCulture)); }


        /// <summary>
        /// 设置单浮点型配置
        /// </summary>
        public static void SetFloat(string strKey, float ftValue) { SetFloat(mDefaultSection, strKey, ftValue); }

        /// <summary>
        /// 设置单浮点型配置
        /// </summary>
        public static void SetFloat(string strSection, string strKey, float ftValue) { SetString(strSection, strKey, ftValue.ToString("R", CultureInfo.InvariantCulture)); }


        /// <summary>
        /// 设置布尔型配置
        /// </summary>
        public static void SetBool(string strKey, bool blnValue) { SetBool(mDefaultSection, strKey, blnValue); }

        /// <summary>
        /// 设置布尔型配置
        /// </summary>
        public static void SetBool(string strSection, string strKey, bool blnValue) { SetString(strSection, strKey, blnValue.ToString()); }
    }
}
