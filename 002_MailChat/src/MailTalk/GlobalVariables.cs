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

        /// <summary>
        /// 系统通知
        /// </summary>
        public static MCNoticeManage NoticeManage { get; } = new MCNoticeManage();

        /// <summary>
        /// 通用设置
        /// </summary>
        public static CommonSettingInfo CommonSettingInfo { get; } = new CommonSettingInfo();

        /// <summary>
        /// 登录账号的 uid（未登录为 0）
        /// </summary>
        public static long AccountId
        {
            get
            {
                long lonId;
                long.TryParse(global::Tools.MCDataSave.Instance._Uid, out lonId);
                return lonId;
            }
        }
    }
}
