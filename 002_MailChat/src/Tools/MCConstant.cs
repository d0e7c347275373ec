using System;

namespace Tools
{
    /// <summary>
    /// 本机与程序的常量：设备、平台、版本
    /// </summary>
    public class MCConstant
    {
        private static MCConstant mInstance;
        private static object mInstanceLockObject = new object();
        public static MCConstant Instance
        {
            get
            {
                lock (mInstanceLockObject)
                {
                    if (mInstance == null)
                    {
                        mInstance = new MCConstant();
                    }
                }
                return mInstance;
            }
        }

        /// <summary>
        /// 设备id：网卡地址，没有网卡时为计算机名
        /// </summary>
        public string _DeviceId;
        public string _DeviceName;
        public string _PlatformVal = "Windows";
        public string _Abi;
        /// <summary>
        /// 当前版本号（程序集版本）
        /// </summary>
        public string _CurrentVersionNumber;
        public string _ProductModel;

        private MCConstant()
        {
            string strMac = Computer.GetMacAddress();
            _DeviceId = strMac.Length > 0 ? strMac : Environment.MachineName;
            _DeviceName = Environment.MachineName;
            _Abi = Environment.Is64BitOperatingSystem ? "x64" : "x86";
            _CurrentVersionNumber = typeof(MCConstant).Assembly.GetName().Version.ToString();
            _ProductModel = Environment.OSVersion.VersionString;
        }
    }
}
