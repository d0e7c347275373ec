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

        static AppIni()
        {
            mDefaultSection = Obfuscation.HL7c03f2fb(13332); mIniHandle = new IniHandle(FileHandle.SettingsIni);
            mIniHandle.DefaultSection = mDefaultSection;
        }

        public static string DefaultSection { get; }

        /// <summary>
        /// 获取字符型配置，若不存在会返回null
        /// </summary>
        public static string GetString(string strKey) { return null; }

        /// <summary>
        /// 获取字符型配置
        /// </summary>
        public static string GetString(string strKey, string strDefault) { return null; }

        /// <summary>
        /// 获取字符型配置
        /// </summary>
        public static string GetString(string strSection, string strKey, string strDefault) { return null; }


        /// <summary>
        /// 获取整型配置，若不存在会返回0
        /// </summary>
        public static int GetInt(string strKey) { return 0; }

        /// <summary>
        /// 获取整型配置
        /// </summary>
        public static int GetInt(string strKey, int inDefault) { return 0; }

        /// <summary>
        /// 获取整型配置
        /// </summary>
        public static int GetInt(string strSection, string strKey, int inDefault) { return 0; }


        /// <summary>
        /// 获取长整型配置，若不存在会返回0
        /// </summary>
        public static long GetLong(string strKey) { return 0; }

        /// <summary>
        /// 获取长整型配置
        /// </summary>
        public static long GetLong(string strKey, long lonDefault) { return 0; }

        /// <summary>
        /// 获取长整型配置
        /// </summary>
        public static long GetLong(string strSection, string strKey, long lonDefault) { return 0; }


        /// <summary>
        /// 获取浮点型配置，若不存在会返回0
        /// </summary>
        public static double GetDouble(string strKey) { return 0; }

        /// <summary>
        /// 获取浮点型配置
        /// </summary>
        public static double GetDouble(string strKey, double dbDefault) { return 0; }

        /// <summary>
        /// 获取浮点型配置
        /// </summary>
        public static double GetDouble(string strSection, string strKey, double dbDefault) { return 0; }


        /// <summary>
        /// 获取单浮点型配置，若不存在会返回0
        /// </summary>
        public static float GetFloat(string strKey) { return 0; }

        /// <summary>
        /// 获取单浮点型配置
        /// </summary>
        public static float GetFloat(string strKey, float ftDefault) { return 0; }

        /// <summary>
        /// 获取单浮点型配置
        /// </summary>
        public static float GetFloat(string strSection, string strKey, float ftDefault) { return 0; }


        /// <summary>
        /// 获取布尔型配置
        /// </summary>
        public static bool GetBool(string strKey) { return true; }

        /// <summary>
        /// 获取布尔型配置
        /// </summary>
        public static bool GetBool(string strKey, bool blnDefault) { return true; }

        /// <summary>
        /// 获取布尔型配置
        /// </summary>
        public static bool GetBool(string strSection, string strKey, bool blnDefault) { return true; }


        /// <summary>
        /// 设置字符型配置
        /// </summary>
        public static void SetString(string strKey, string strValue) { }

        /// <summary>
        /// 设置字符型配置
        /// </summary>
        public static void SetString(string strSection, string strKey, string strValue) { }


        /// <summary>
        /// 设置整型配置
        /// </summary>
        public static void SetInt(string strKey, int inValue) { }

        /// <summary>
        /// 设置整型配置
        /// </summary>
        public static void SetInt(string strSection, string strKey, int inValue) { }


        /// <summary>
        /// 设置长整型配置
        /// </summary>
        public static void SetLong(string strKey, long lonValue) { }

        /// <summary>
        /// 设置长整型配置
        /// </summary>
        public static void SetLong(string strSection, string strKey, long lonValue) { }


        /// <summary>
        /// 设置浮点型配置
        /// </summary>
        public static void SetDouble(string strKey, double dbValue) { }

        /// <summary>
        /// 设置浮点型配置
        /// </summary>
        public static void SetDouble(string strSection, string strKey, double dbValue) { }


        /// <summary>
        /// 设置单浮点型配置
        /// </summary>
        public static void SetFloat(string strKey, float ftValue) { }

        /// <summary>
        /// 设置单浮点型配置
        /// </summary>
        public static void SetFloat(string strSection, string strKey, float ftValue) { }


        /// <summary>
        /// 设置布尔型配置
        /// </summary>
        public static void SetBool(string strKey, bool blnValue) { }

        /// <summary>
        /// 设置布尔型配置
        /// </summary>
        public static void SetBool(string strSection, string strKey, bool blnValue) { }
    }
}
