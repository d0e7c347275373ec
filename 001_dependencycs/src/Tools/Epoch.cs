namespace Tools
{
    /// <summary>
    /// 自定义Epoch的日期
    /// </summary>
    public static class Epoch
    {
        public const int Year = 2019;

        public const int Month = 1;

        public const int Day = 1;
    }
}
