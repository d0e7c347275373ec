using Newtonsoft.Json.Linq;

namespace PelteRo
{
    public static class JsonParser
    {
        /// <summary>
        /// 网页邮箱应答的code
        /// </summary>
        public static string GetResponseCode(JObject joResult)
        {
            return joResult?["code"]?.ToString();
        }
    }
}
