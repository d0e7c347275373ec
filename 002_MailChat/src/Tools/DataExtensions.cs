using System;
using Newtonsoft.Json.Linq;

namespace Tools
{
    public static class DataExtensions
    {
        /// <summary>
        /// 作为网址参数的文本（URL编码）
        /// </summary>
        public static string AsUrlData(this string strText)
        {
            return Uri.EscapeDataString(strText ?? "");
        }

        /// <summary>
        /// Json值的文本，没有时为 null
        /// </summary>
        public static string AsString(this JToken jtValue)
        {
            return jtValue == null || jtValue.Type == JTokenType.Null ? null : jtValue.ToString();
        }
    }
}
