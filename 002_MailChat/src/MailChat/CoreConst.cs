namespace MailChat
{
    /// <summary>
    /// 界面常量
    /// </summary>
    public static class CoreConst
    {
        /// <summary>
        /// 公司管理者的职务
        /// </summary>
        public const string USMANAGER = "总经理";
    }
}
