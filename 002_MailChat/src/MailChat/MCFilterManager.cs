namespace MailChatControl
{
    /// <summary>
    /// 过滤与显示设置：简繁转换
    /// </summary>
    public class MCFilterManager
    {
        /// <summary>
        /// 简体
        /// </summary>
        public const int JianIndex = 0;

        private static MCFilterManager mInstance;
        private static object mInstanceLockObject = new object();
        public static MCFilterManager Instance
        {
            get
            {
                lock (mInstanceLockObject)
                {
                    if (mInstance == null)
                    {
                        mInstance = new MCFilterManager();
                    }
                }
                return mInstance;
            }
        }

        private int mChineseConvert = JianIndex;
        /// <summary>
        /// 简繁转换：JianIndex 为简体
        /// </summary>
        public int ChineseConvert
        {
            get { return mChineseConvert; }
            set { mChineseConvert = value; }
        }
    }
}
