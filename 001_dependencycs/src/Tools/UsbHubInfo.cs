namespace Tools
{
    /// <summary>
    /// USB集线器信息
    /// </summary>
    public class UsbHubInfo
    {
        public string DeviceID { get; set; }

        public string PnpDeviceID { get; set; }

        public string Description { get; set; }
    }
}
