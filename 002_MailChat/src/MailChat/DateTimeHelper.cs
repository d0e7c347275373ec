using System;

namespace MailChatControl
{
    /// <summary>
    /// 时间戳
    /// </summary>
    public class DateTimeHelper
    {
        private static DateTimeHelper mInstance;
        private static object mInstanceLockObject = new object();
        public static DateTimeHelper Instance
        {
            get
            {
                lock (mInstanceLockObject)
                {
                    if (mInstance == null)
                    {
                        mInstance = new DateTimeHelper();
                    }
                }
                return mInstance;
            }
        }

        /// <summary>
        /// 当前的 Unix 时间戳（秒）
        /// </summary>
        public long getCurrentTimestampSceond()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
    }
}
