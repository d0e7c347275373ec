using System;

namespace MailChatControl
{
    /// <summary>
    /// 记录错误：方法、说明与相关的值
    /// </summary>
    public static class MCLog
    {
        public static void Exception(string strMethod, string strText, Exception exception, params object[] arValues)
        {
            Tools.Log.Error(strMethod + " " + strText + " " + string.Join(" ", arValues ?? new object[0]) + "\n" + exception);
        }

        public static void Err(string strMethod, string strText, params object[] arValues)
        {
            Tools.Log.Error(strMethod + " " + strText + " " + string.Join(" ", arValues ?? new object[0]));
        }
    }
}
