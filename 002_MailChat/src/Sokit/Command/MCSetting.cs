namespace MailChatControl
{
    /// <summary>
    /// 本地用户的设置
    /// </summary>
    public class MCSetting
    {
        public static MCSetting localUser = new MCSetting();

        /// <summary>
        /// 项目管理级别：高于 None 时可以撤回他人的消息
        /// </summary>
        public MCProjectManageLevel ProjectManageLevel { get; set; }
    }
}
