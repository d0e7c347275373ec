namespace MailChatControl
{
    public static class MCDefine
    {
        /// <summary>
        /// 呼叫平台的号码：没有呼叫平台，为空串
        /// </summary>
        public static string PlatformPhone()
        {
            return string.Empty;
        }
    }
}
