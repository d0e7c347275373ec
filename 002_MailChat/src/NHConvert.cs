using System;

namespace MailChatControl
{
    public static class NHConvert
    {
        private static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// 毫秒时间戳的本地时间
        /// </summary>
        public static DateTime GetStamp2DateTime(string strStamp)
        {
            long lonStamp;
            long.TryParse(strStamp, out lonStamp);
            return EPOCH.AddMilliseconds(lonStamp).ToLocalTime();
        }

        /// <summary>
        /// 现在的毫秒时间戳
        /// </summary>
        public static long GetTick()
        {
            return (long)(DateTime.UtcNow - EPOCH).TotalMilliseconds;
        }

        /// <summary>
        /// 两个毫秒时间戳之间的时长（时:分:秒）
        /// </summary>
        public static string GetLongIntervalTime(long lonStart, long lonEnd)
        {
            return TimeSpan.FromMilliseconds(Math.Max(0, lonEnd - lonStart)).ToString(@"hh\:mm\:ss");
        }
    }
}
