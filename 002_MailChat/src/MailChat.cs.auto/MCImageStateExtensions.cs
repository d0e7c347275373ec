using System;

namespace MailChatControl
{
    public static class MCImageStateExtensions
    {
        extension<T>(T) where T : struct, Enum
        {
            /// <summary>
            /// 整数值对应的状态（MCImageUploadState.GetStateFromValue）
            /// </summary>
            public static T GetStateFromValue(int inValue)
            {
                return (T)Enum.ToObject(typeof(T), inValue);
            }
        }
    }
}
