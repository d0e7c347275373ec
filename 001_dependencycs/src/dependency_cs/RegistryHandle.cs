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
        }

        /// <summary>
        /// 添加自动启动
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void AddAutoRun()
        {
        }

        /// <summary>
        /// 移除自动启动
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void RemoveAutoRun()
        {
        }

        /// <summary>
        /// 设置邮箱&聊天界面语言
        /// </summary>
        /// <param name="language"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void SetMailChatLanguage(string language)
        {
        }
    }
}
