using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MailChatControl
{
    public static class MCConvert
    {
        public static bool IntToBool(int inValue)
        {
            return inValue != 0;
        }

        public static int BoolToInt(bool blnValue)
        {
            return blnValue ? 1 : 0;
        }

        /// <summary>
        /// Json对象文本的对象，不是Json对象时为 null
        /// </summary>
        public static JObject JsonToJObject(string strJson)
        {
            if (string.IsNullOrEmpty(strJson) || !strJson.TrimStart().StartsWith("{"))
            {
                return null;
            }
            try
            {
                return JObject.Parse(strJson);
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }

        /// <summary>
        /// 键的文本值，没有时为默认值
        /// </summary>
        public static string JsonGetString(JObject joData, string strKey, string strDefault)
        {
            JToken jtValue = joData == null ? null : joData[strKey];
            return jtValue == null || jtValue.Type == JTokenType.Null ? strDefault : jtValue.ToString();
        }
    }
}
