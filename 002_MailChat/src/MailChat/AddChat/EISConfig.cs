namespace MailChat
{
    /// <summary>
    /// 通讯录设置
    /// </summary>
    public static class EISConfig
    {
        /// <summary>
        /// 正在创建、还没有服务器编号的群的编号前缀
        /// </summary>
        public const string CreateGroupPre = "creating_";
    }
}
