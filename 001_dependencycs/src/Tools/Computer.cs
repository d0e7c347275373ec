using System;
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
            using (ManagementObjectSearcher mosSearcher = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_PhysicalMedia"))
            {
                foreach (ManagementObject moDisk in mosSearcher.Get())
                {
                    string strSerial = Convert.ToString(moDisk["SerialNumber"]).Trim();
                    if (strSerial.Length > 0)
                    {
                        return strSerial;
                    }
                }
            }
            return string.Empty;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static string GetMacAddress()
        {
            foreach (NetworkInterface niInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (niInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback && niInterface.GetPhysicalAddress().GetAddressBytes().Length == 6)
                {
                    return niInterface.GetPhysicalAddress().ToString();
                }
            }
            return string.Empty;
        }
    }
}
