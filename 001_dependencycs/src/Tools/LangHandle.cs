/*
 * AppLang picks a language once, saves the choice to the settings file and keeps one LangHandle
 * for it. LangHandle loads a JSON object of key-to-text pairs into a dictionary, and GetString
 * returns the text for a key, or the key itself when the pack has no entry.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;

namespace Tools
{
    /// <summary>
    /// 用于处理语言包的相关功能
    /// </summary>
    public class AppLang
    {
        // language name
        private static string mLangName;

        // language ini handle
        private static LangHandle mLangHandle;

        /// <summary>
        /// Starts from the saved name, or the current culture's name when none is saved; if that
        /// file is missing the first fallback is tried, and after that the second fallback is used
        /// whether or not its file exists, leaving an empty cache where every lookup returns its
        /// key.
        /// </summary>
        static AppLang()
        {
            mLangName = AppIni.GetString(Obfuscation.HL7c03f2fb(13352));
            if (string.IsNullOrEmpty(mLangName)) { mLangName = System.Globalization.CultureInfo.CurrentCulture.Name; }
            string strLangFile = Path.Combine(FileHandle.LangDirectory, mLangName + Obfuscation.HL7c03f2fb(13372));
            if (!File.Exists(strLangFile))
            {
                mLangName = Obfuscation.HL7c03f2fb(13386);
                strLangFile = Path.Combine(FileHandle.LangDirectory, mLangName + Obfuscation.HL7c03f2fb(13372));
                if (!File.Exists(strLangFile))
                {
                    mLangName = Obfuscation.HL7c03f2fb(13400);
                    strLangFile = Path.Combine(FileHandle.LangDirectory, mLangName + Obfuscation.HL7c03f2fb(13372));
                }
            }
            // Saving the chosen name makes a fallback picked here the saved language on the next
            // start.
            AppIni.SetString(Obfuscation.HL7c03f2fb(13352), mLangName);
            mLangHandle = new LangHandle(strLangFile);
        }

        /// <summary>
        /// 语言名称
        /// </summary>
        public static string LangName
        {
            get => mLangName;
            set
            {
                mLangName = value;
                AppIni.SetString(Obfuscation.HL7c03f2fb(13352), mLangName);
                // Reloads at once without checking that the file exists; a missing file leaves the
                // new cache empty.
                mLangHandle = new LangHandle(Path.Combine(FileHandle.LangDirectory, mLangName + Obfuscation.HL7c03f2fb(13372)));
            }
        }


        /// <summary>
        /// 获取资源语言
        /// </summary>
        public static string GetString(string strKey)
        {
            return mLangHandle.GetString(strKey);
        }
    }


    public class LangHandle
    {
        // lang file
        private string mLangFile;

        // cache
        private Dictionary<string, string> mCache;

        /// <summary>
        /// 语言包文件
        /// </summary>
        public string LangFile { get => mLangFile; }

        public LangHandle(string strLangFile)
        {
            mLangFile = strLangFile;
            mCache = new Dictionary<string, string>();
            LoadLangFile();
        }


        // 加载资源文件
        private void LoadLangFile()
        {
            if (!File.Exists(mLangFile)) { return; }
            // Malformed JSON makes JObject.Parse throw, and the exception leaves the constructor.
            foreach (JProperty jpItem in JObject.Parse(File.ReadAllText(mLangFile)).Properties())
            {
                // String values are stored as their plain text, other values as their JSON text.
                mCache[jpItem.Name] = jpItem.Value.ToString();
            }
        }

        /// <summary>
        /// 获取资源语言
        /// </summary>
        public string GetString(string strKey) { return mCache.TryGetValue(strKey, out string strValue) ? strValue : strKey; }  // 语言包中没有时返回键
    }
}
