// Stand-in for the Umeng analytics SDK (an analytics service, not rebuilt): page tracking and the exit report record
// nothing. Serves both names the program uses: the static UmengSdk.UtrackPage and the instance MCUpdate calls at exit.
namespace MailChat.UMengHelper
{
    public class UmengSdk
    {
        private static readonly UmengSdk mInstance = new UmengSdk();

        /// <summary>
        /// 统计实例
        /// </summary>
        public static UmengSdk Instance
        {
            get { return mInstance; }
        }

        /// <summary>
        /// 页面统计（不记录）
        /// </summary>
        public static void UtrackPage(string strPage)
        {
        }

        /// <summary>
        /// 程序退出的统计（不记录）
        /// </summary>
        public void OnExit()
        {
        }
    }
}

namespace MailChat
{
    /// <summary>
    /// Stand-in for the Umeng event log of the send box: records nothing.
    /// </summary>
    public static class UmengAnalyticsHelper
    {
        public static void WriteLogByEventId(string strEventId, string strLabel, System.Collections.Generic.Dictionary<string, string> dicAttributes)
        {
        }
    }
}
