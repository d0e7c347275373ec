using MailChatControl;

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

        /// <summary>
        /// 一个会话最多的人数（同可选的联系人数）
        /// </summary>
        public static int ChatMailCount
        {
            get { return MCMailChecked.Instance.MaxCount; }
        }

        /// <summary>
        /// 正在创建的群的编号
        /// </summary>
        public static string NewGuid
        {
            get { return CreateGroupPre + System.Guid.NewGuid().ToString("N"); }
        }
    }
}
