namespace Tools
{
    public class DrivesHandle
    {
        /// <summary>
        /// 获取当前所有的USB集线器
        /// </summary>
        public static UsbHubInfo[] GetAllUsbHubs() { return null; }
    }
}
