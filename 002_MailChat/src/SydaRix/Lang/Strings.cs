using System.Globalization;
using System.Resources;

namespace SydaRix.Lang
{
    /// <summary>
    /// Lang.resx 的多语言字符串
    /// </summary>
    public static class Strings
    {
        private static ResourceManager mResourceManager;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (mResourceManager == null)
                {
                    mResourceManager = new ResourceManager("SydaRix.Lang.Strings", typeof(Strings).Assembly);
                }
                return mResourceManager;
            }
        }

        public static CultureInfo Culture { get; set; }
    }
}
