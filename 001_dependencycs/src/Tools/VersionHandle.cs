using System;
using System.Runtime.CompilerServices;


namespace Tools
{
    public static class VersionHandle
    {
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static Version Parse(string strVersion)
        {
            return TryParse(strVersion, out Version ver) ? ver : null;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool TryParse(string strVersion, out Version ver)
        {
            ver = null;
            return strVersion != null && Version.TryParse(strVersion.Trim(), out ver);
        }
    }
}
