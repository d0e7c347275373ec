using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Management;
using System.Net.NetworkInformation;
using System.Timers;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Net.Sockets;

namespace Tools
{
    public static class Computer
    {
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string GetDiskSerialNumber()
        {
            return default(string);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string GetMacAddress()
        {
            return default(string);
        }
    }
}
