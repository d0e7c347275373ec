using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MailChatControl
{
    public static class Util
    {
        /// <summary>
        /// 名字对应的枚举值，没有时为默认值
        /// </summary>
        public static T GetEnumByString<T>(string strName) where T : struct
        {
            T tValue;
            return strName != null && Enum.TryParse(strName, out tValue) && Enum.IsDefined(typeof(T), tValue) ? tValue : default(T);
        }

        /// <summary>
        /// 本地库中的文本：以参数写入，原样读出（空值为空串）
        /// </summary>
        public static string MySqlDecode(string strValue)
        {
            return strValue ?? string.Empty;
        }

        /// <summary>
        /// 比较字符串，inComparison 为 StringComparison 的值
        /// </summary>
        public static bool CompareString(string strA, string strB, int inComparison)
        {
            return string.Equals(strA, strB, (StringComparison)inComparison);
        }

        /// <summary>
        /// 列表中每项的某个字段（或属性）的值
        /// </summary>
        public static List<TValue> GetListFieldValue<T, TValue>(List<T> listItems, string strField)
        {
            FieldInfo fiField = typeof(T).GetField(strField);
            PropertyInfo piProperty = fiField == null ? typeof(T).GetProperty(strField) : null;
            return listItems.Select(item => (TValue)(fiField != null ? fiField.GetValue(item) : piProperty.GetValue(item, null))).ToList();
        }

        /// <summary>
        /// 用顿号连接列表
        /// </summary>
        public static string MarlingFromList(List<string> listItems)
        {
            return string.Join("、", listItems);
        }

        /// <summary>
        /// 列表连接为以逗号分隔的字符串
        /// </summary>
        public static string ListStringToSplitString(List<string> listItems)
        {
            return string.Join(",", listItems);
        }

        /// <summary>
        /// 以逗号分隔的字符串拆为列表（去掉空项）
        /// </summary>
        public static List<string> SplitStringToListString(string strItems)
        {
            return strItems.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }
    }
}
