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

        /// <summary>
        /// 窗口框架的缩放
        /// </summary>
        public static double SkinFrameScale = 1.0;

        public const string STR42 = "STR42";
        public const string STR43 = "STR43";
        public const string STR420 = "STR420";
        public const string STR427 = "STR427";
        public const string STR640 = "STR640";
        public const string STR1642 = "STR1642";
        public const string STR1643 = "STR1643";
        public const string STR1644 = "STR1644";
        public const string STR1649 = "STR1649";
        public const string STR1650 = "STR1650";

        /// <summary>
        /// 界面文字（Lang.resx），没有时为键本身
        /// </summary>
        public static string GetString(string strKey)
        {
            return Lang.Strings.ResourceManager.GetString(strKey, Lang.Strings.Culture) ?? strKey;
        }
    }
}
