using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace MailChatControl
{
    public static class linq
    {
        /// <summary>
        /// 加载结束后执行
        /// </summary>
        public static void InvokeLoad(Action action)
        {
            action();
        }

        public static List<T> JSONStrToList<T>(JToken jtList)
        {
            return jtList == null ? new List<T>() : jtList.ToObject<List<T>>();
        }

        public static int NumberToInt(JToken jtNumber)
        {
            return jtNumber == null ? 0 : (int)jtNumber;
        }
    }
}
