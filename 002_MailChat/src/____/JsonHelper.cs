using Newtonsoft.Json.Linq;

namespace PelteRo
{
    public static class JsonHelper
    {
        /// <summary>
        /// 键的值，没有或不能转换时为默认值
        /// </summary>
        public static T GetValue<T>(string strKey, JObject joData)
        {
            try
            {
                JToken jt = joData?[strKey];
                return jt == null || jt.Type == JTokenType.Null ? default(T) : jt.ToObject<T>();
            }
            catch (System.Exception)
            {
                return default(T);
            }
        }
    }
}
