using System;
using System.Runtime.CompilerServices;


namespace Tools
{
    public static class VersionHandle
    {
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static Version Parse(string strVersion)
        {
            return default(Version);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool TryParse(string strVersion, out Version ver)
        {
            ver = null;
            return default(bool);
        }
    }
}
