using System;

namespace PelteRo
{
    public static class MCUtils
    {
        /// <summary>
        /// 当前时间（毫秒时间戳）
        /// </summary>
        public static long GetTimeCode()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
