using Microsoft.Win32;
using System.Runtime.CompilerServices;

namespace Tools
{
    /// <summary>
    /// 注册表帮助方法
    /// </summary>
    public class RegistryHandle
    {
        /// <summary>
        /// 开启FIPS
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void FipsAlgorithmPolicyEnabled()
        {
            using (RegistryKey rkKey = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Control\Lsa\FipsAlgorithmPolicy"))
            {
                rkKey.SetValue("Enabled", 1, RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// 添加自动启动
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void AddAutoRun()
        {
            using (RegistryKey rkKey = Registry.CurrentUser.CreateSubKey(AutoRunKey))
            {
                rkKey.SetValue(System.Windows.Forms.Application.ProductName, "\"" + System.Windows.Forms.Application.ExecutablePath + "\"");
            }
        }

        /// <summary>
        /// 移除自动启动
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void RemoveAutoRun()
        {
            using (RegistryKey rkKey = Registry.CurrentUser.OpenSubKey(AutoRunKey, true))
            {
                rkKey?.DeleteValue(System.Windows.Forms.Application.ProductName, false);
            }
        }

        /// <summary>
        /// 设置邮箱&聊天界面语言
        /// </summary>
        /// <param name="language"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void SetMailChatLanguage(string language)
        {
            using (RegistryKey rkKey = Registry.CurrentUser.CreateSubKey(@"Software\" + System.Windows.Forms.Application.CompanyName + @"\" + System.Windows.Forms.Application.ProductName))
            {
                rkKey.SetValue("Language", language, RegistryValueKind.String);
            }
        }

        // 当前用户的自动启动项
        private const string AutoRunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
    }
}
