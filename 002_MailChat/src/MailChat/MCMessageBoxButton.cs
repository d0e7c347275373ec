using System.ComponentModel;

namespace MailChat
{
    /// <summary>
    /// 框按钮
    /// </summary>
    public enum MCMessageBoxButton
    {
        /// <summary>
        /// 【确定】按钮
        /// </summary>
        [Description("确定")]
        OK = 10,
        /// <summary>
        /// 【取消】按钮
        /// </summary>
        [Description("取消")]
        Cancel = 20,
        /// <summary>
        /// 【是】按钮
        /// </summary>
        [Description("是")]
        Yes = 30,
        /// <summary>
        /// 【否】按钮
        /// </summary>
        [Description("否")]
        No = 40,
        /// <summary>
        /// 【重试】按钮
        /// </summary>
        [Description("重试")]
        Retry = 60,
        /// <summary>
        /// 【参与反馈】按钮
        /// </summary>
        [Description("参与反馈")]
        Feedback = 70
    }
}
