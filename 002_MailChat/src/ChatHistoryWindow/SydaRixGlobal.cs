using System;
using System.Windows;
using System.Windows.Media.Effects;
using Newtonsoft.Json;

namespace SydaRix
{
    /// <summary>
    /// 界面公用方法：皮肤资源、阴影、时间与文字转换
    /// </summary>
    public static class SydaRixGlobal
    {
        /// <summary>
        /// JSON 转为对象，不能转换时为 null
        /// </summary>
        public static T FS<T>(string strJson) where T : class
        {
            try
            {
                return string.IsNullOrEmpty(strJson) ? null : JsonConvert.DeserializeObject<T>(strJson);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// 皮肤资源（App.xaml 的 MC.* 键）
        /// </summary>
        public static string GetSKinResource(string strKey)
        {
            return Application.Current.TryFindResource(strKey) as string;
        }

        public static DropShadowEffect GetMCDropShadowEffect(bool blnSelf = false)
        {
            return new DropShadowEffect { ShadowDepth = 1, BlurRadius = 6, Opacity = 0.3, Direction = blnSelf ? 225 : 315 };
        }

        /// <summary>
        /// 消息文字转为 HTML
        /// </summary>
        public static string ToHtml(Window wOwner, string strText)
        {
            return string.IsNullOrWhiteSpace(strText) ? null : System.Net.WebUtility.HtmlEncode(strText).Replace("\n", "<br/>");
        }

        /// <summary>
        /// JS 时间戳（毫秒）转为本地时间
        /// </summary>
        public static DateTime JsLongToCst(long lonTimestamp)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(lonTimestamp).LocalDateTime;
        }

        public static double GetSystemFontSize()
        {
            return SystemFonts.MessageFontSize;
        }
    }

    /// <summary>
    /// 程序的数据目录
    /// </summary>
    public static class SydaRixConfig
    {
        public static string MainDataPath
        {
            get { return MailChatControl.AppConfig.UserProfile; }
        }
    }
}
