using System;

namespace Tools
{
    /// <summary>
    /// 混淆器的字符串表（原表不在源码中）：本库各处调用所需的原文
    /// </summary>
    internal static class Obfuscation
    {
        public static string HL7c03f2fb(int inId)
        {
            switch (inId)
            {
                case 13332: return "Settings";  // AppIni 默认节
                case 13352: return "Language";  // 语言配置项
                case 13372: return ".json";     // 语言包扩展名
                case 13386: return "zh-CN";     // 默认语言
                case 13400: return "en-US";     // 备用语言
                case 13496: return "App";       // 日志默认模块名
                default: throw new ArgumentOutOfRangeException(nameof(inId));
            }
        }
    }
}
