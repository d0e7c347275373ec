using System;

namespace MailChatControl
{
    public static class EnumValueExtensions
    {
        extension<T>(T tValue) where T : struct, Enum
        {
            /// <summary>
            /// 枚举的整数值（MCMessageShowState.FAIL.Value、MCChat.ChatType.Value）
            /// </summary>
            public int Value
            {
                get { return Convert.ToInt32(tValue); }
            }
        }
    }
}
