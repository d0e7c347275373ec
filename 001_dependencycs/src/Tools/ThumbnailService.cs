using System;

namespace Tools
{
    public static class ThumbnailService
    {
        /// <summary>
        /// 保存时的Unix时间戳（秒）
        /// </summary>
        public static long SaveThumnailUnixTimestamp
        {
            get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
        }
    }
}
