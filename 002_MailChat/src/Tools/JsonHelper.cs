using Newtonsoft.Json;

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
    }
}
