using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tools
{
    /// <summary>
    /// JSON 文本的解析
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// 解析 JSON 文本（对象为 JObject，数组为 JArray），文本为空时为 null
        /// </summary>
        public static object JsonDeserialize(string strJson)
        {
            return string.IsNullOrEmpty(strJson) ? null : JsonConvert.DeserializeObject(strJson);
        }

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
