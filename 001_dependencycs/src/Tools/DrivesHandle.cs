/*
 * Lists the machine's USB hubs by running a WMI query on Win32_USBHub and copying each result's
 * DeviceID, PNPDeviceID and Description into a UsbHubInfo.
 */
using System.Collections.Generic;
using System.Management;

namespace Tools
{
    public class DrivesHandle
    {
        /// <summary>
        /// 获取当前所有的USB集线器
        /// </summary>
        public static UsbHubInfo[] GetAllUsbHubs()
        {
            List<UsbHubInfo> liHubs = new List<UsbHubInfo>();
            // The using block disposes the searcher once every result has been copied out.
            using (ManagementObjectSearcher mosSearcher = new ManagementObjectSearcher("SELECT DeviceID, PNPDeviceID, Description FROM Win32_USBHub"))
            {
                foreach (ManagementBaseObject moHub in mosSearcher.Get())
                {
                    liHubs.Add(new UsbHubInfo
                    {
                        DeviceID = (string) moHub["DeviceID"],
                        PnpDeviceID = (string) moHub["PNPDeviceID"],
                        Description = (string) moHub["Description"],
                    });
                }
            }
            // Gives an empty array, not null, when the query finds no hubs.
            return liHubs.ToArray();
        }
    }
}
