using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace MailChatControl.Properties
{
    /// <summary>
    /// 参数的保存：用户数据目录下的 Hives.json（键 → 文本值）
    /// </summary>
    public class Settings
    {
        private static Settings mDefault = new Settings();
        public static Settings Default
        {
            get { return mDefault; }
        }

        private Dictionary<string, string> mValues;

        private string FilePath
        {
            get { return Path.Combine(AppConfig.UserProfile, "Hives.json"); }
        }

        /// <summary>
        /// 参数值，没有时为 null
        /// </summary>
        public object this[string strKey]
        {
            get
            {
                lock (this)
                {
                    string strValue;
                    return Values.TryGetValue(strKey, out strValue) ? strValue : null;
                }
            }
            set
            {
                lock (this)
                {
                    Values[strKey] = Convert.ToString(value);
                }
            }
        }

        private Dictionary<string, string> Values
        {
            get
            {
                if (mValues == null)
                {
                    mValues = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
                }
                return mValues;
            }
        }

        public void Save()
        {
            lock (this)
            {
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
            }
        }
    }
}
