namespace SydaRix
{
    /// <summary>
    /// 界面常量
    /// </summary>
    public static class MCLocal
    {
        /// <summary>
        /// 窗口框架宽度
        /// </summary>
        public const int SKINFRAME_WIDTH = 720;

        /// <summary>
        /// 窗口框架高度
        /// </summary>
        public const int SKINFRAME_HEIGHT = 520;
    }
}
