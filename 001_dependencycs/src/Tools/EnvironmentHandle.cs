using System;
using System.Runtime.CompilerServices;

namespace Tools
{
    public static class EnvironmentHandle
    {
        private static Version winXpVersion;

        private static Version vistaVersion;

        private static Version win7Version;

        private static Version win8Version;

        private static Version win81Version;

        private static Version win10Version;

        private static OSVersion cachedOsVersion;

        /// <summary>
        /// 系统版本
        /// </summary>
        public static OSVersion OSVersion
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                if (cachedOsVersion == OSVersion.None)
                {
                    Version vVersion = Environment.OSVersion.Version;
                    cachedOsVersion = vVersion >= win10Version ? OSVersion.Windows10
                        : vVersion >= win81Version ? OSVersion.Windows81
                        : vVersion >= win8Version ? OSVersion.Windows8
                        : vVersion >= win7Version ? OSVersion.Windows7
                        : vVersion >= vistaVersion ? OSVersion.WindowsVista
                        : vVersion >= winXpVersion ? OSVersion.WindowsXP
                        : OSVersion.None;
                }
                return cachedOsVersion;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static EnvironmentHandle()
        {
            winXpVersion = new Version(5, 1, 0, 0);
            vistaVersion = new Version(6, 0, 0, 0);
            win7Version = new Version(6, 1, 0, 0);
            win8Version = new Version(6, 2, 0, 0);
            win81Version = new Version(6, 3, 0, 0);
            win10Version = new Version(10, 0, 0, 0);
            cachedOsVersion = OSVersion.None;
        }
    }
}
