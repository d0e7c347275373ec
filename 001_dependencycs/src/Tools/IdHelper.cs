namespace Tools
{
    /// <summary>
    /// Id生成的时间基准
    /// </summary>
    public static class IdHelper
    {
        /// <summary>
        /// 自定义Epoch的偏移值（ticks）
        /// </summary>
        public static long CustomEpochOffset { get; set; }
    }
}
