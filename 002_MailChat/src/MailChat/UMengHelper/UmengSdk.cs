// Stand-in for the Umeng analytics SDK wrapper: the analytics service is not rebuilt, so page tracking records nothing.
namespace MailChat.UMengHelper
{
    public static class UmengSdk
    {
        /// <summary>
        /// 页面统计（不记录）
        /// </summary>
        public static void UtrackPage(string strPage)
        {
        }
    }
}
