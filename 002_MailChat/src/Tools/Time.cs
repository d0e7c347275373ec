using System;

namespace Tools
{
    public static class Time
    {
        /// <summary>
        /// 现在的秒时间戳
        /// </summary>
        public static int GetTimeStampInt()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
