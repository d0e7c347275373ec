using MailChatControl;

namespace MailTalk
{
    /// <summary>
    /// 通用设置
    /// </summary>
    public class CommonSettingInfo
    {
        /// <summary>
        /// 网盘同步全部文件夹（MCNetDiskSetting.SyncAll）
        /// </summary>
        public bool IsSelectAll
        {
            get { return MCNetDiskSetting.Instance.SyncAll; }
            set { MCNetDiskSetting.Instance.SyncAll = value; }
        }
    }
}
