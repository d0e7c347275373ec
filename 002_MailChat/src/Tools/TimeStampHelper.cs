using System;

namespace Tools
{
    /// <summary>
    /// 时间戳：微秒时间戳与时间的转换，客户端状态的等待时长（毫秒）
    /// </summary>
    public static class TimeStampHelper
    {
        /// <summary>
        /// 在线（Client_On_Line）状态的有效时长
        /// </summary>
        public const long Client_State_Online_Wait = 30000;
        /// <summary>
        /// 其它状态的有效时长
        /// </summary>
        public const long Client_State_Temp_Wait = 60000;

        private static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// 1970年以来的微秒数
        /// </summary>
        public static long ToMicroSecond(this DateTime dtTime)
        {
            return (dtTime.ToUniversalTime() - EPOCH).Ticks / 10;
        }

        /// <summary>
        /// 微秒时间戳的本地时间
        /// </summary>
        public static DateTime GetMicroSecond(this long lonMicroSecond)
        {
            return EPOCH.AddTicks(lonMicroSecond * 10).ToLocalTime();
        }

        public static DateTime ToLocalDateTime(this DateTime dtTime)
        {
            return dtTime.ToLocalTime();
        }
    }
}
