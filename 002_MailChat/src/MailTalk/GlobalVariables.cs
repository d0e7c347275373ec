namespace MailTalk
{
    /// <summary>
    /// 全局变量
    /// </summary>
    public static class GlobalVariables
    {
        /// <summary>
        /// 是否使用测试服务器
        /// </summary>
        public static bool GetIsDebug()
        {
            return global::Tools.MCDataSave.Instance._IsDebug;
        }
    }
}
