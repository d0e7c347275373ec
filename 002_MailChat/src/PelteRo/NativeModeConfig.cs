using System;
using System.IO;
using System.Linq;
using System.Windows;
using Newtonsoft.Json.Linq;

namespace PelteRo
{
    /// <summary>
    /// 网页邮箱（EIS）的设置：地址取自Server.txt的接口地址，可以改写
    /// </summary>
    public class NativeModeConfig
    {
        public static NativeModeConfig Modeconfig { get; } = new NativeModeConfig();

        private NativeModeConfig()
        {
            string strFile = AppDomain.CurrentDomain.BaseDirectory + "Server.txt";
            strServerApiUrl = File.Exists(strFile) ? File.ReadAllText(strFile).Split(new string[] { "[split]" }, StringSplitOptions.None)[0].Trim() : "";
            nativeInfo = strServerApiUrl + "/eis/native?";
            eisIpAddress = strServerApiUrl + "/eis/domain?";
        }

        /// <summary>
        /// 网页邮箱首页与未读数的地址（后接查询参数）
        /// </summary>
        public string nativeInfo;
        /// <summary>
        /// 网页邮箱域名查询的地址（后接查询参数）
        /// </summary>
        public string eisIpAddress;
        public string mEisIpAddrModule = "native";
        public string mEisIpAddrAction = "domain";
        public string strServerApiUrl;
        /// <summary>
        /// 已记录域名检查日志
        /// </summary>
        public bool mUploadLog;
        public bool IsTestMode;
        /// <summary>
        /// 通讯录的公司与部门（Comps：公司列表）
        /// </summary>
        public JObject joDepartmentsReal = new JObject { ["Comps"] = new JArray() };

        public Window GetActiveWindow()
        {
            return Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? Application.Current?.MainWindow;
        }
    }
}
