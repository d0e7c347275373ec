using MailChatControl;

namespace SydaRix
{
    /// <summary>
    /// SydaRix 的全局对象：群、连接、联系人文件
    /// </summary>
    public static class SydaRixManager
    {
        /// <summary>
        /// 群的管理
        /// </summary>
        public static MCGroupManage mGroupManager
        {
            get { return MCGroupManage.Instance; }
        }

        /// <summary>
        /// 网络连接（MQTT）的管理
        /// </summary>
        public static MCMqttManage mLinkNetManager
        {
            get { return MCMqttManage.Instance; }
        }
    }
}
