using Newtonsoft.Json.Linq;

namespace MailChatControl
{
    /// <summary>
    /// 网络不可用时的应答
    /// </summary>
    public static class MCNetwork
    {
        /// <summary>
        /// 网络不可用时代替服务器的应答
        /// </summary>
        public static JObject NoInternetJson
        {
            get { return new JObject { ["IsSucceed"] = false, ["ErrorMessage"] = "网络不可用", ["NoInternet"] = true }; }
        }

        /// <summary>
        /// 应答是否来自服务器（不是网络不可用的应答）
        /// </summary>
        public static bool HaveInternet(JObject joResult)
        {
            return joResult["NoInternet"] == null;
        }
    }
}
