using System.Collections.Generic;

namespace MailChat
{
    /// <summary>
    /// 消息框弹窗管理
    /// </summary>
    public class MCMessageBoxButtonManage
    {
        /// <summary>
        /// 包括 【确定】【取消】
        /// </summary>
        public static List<MCMessageBoxButton> OKCancel = new List<MCMessageBoxButton>() { MCMessageBoxButton.OK, MCMessageBoxButton.Cancel };
        /// <summary>
        /// 包括 【是】【否】
        /// </summary>
        public static List<MCMessageBoxButton> YesNo = new List<MCMessageBoxButton>() { MCMessageBoxButton.Yes, MCMessageBoxButton.No };
        /// <summary>
        /// 包括 【确定】
        /// </summary>
        public static List<MCMessageBoxButton> OK = new List<MCMessageBoxButton>() { MCMessageBoxButton.OK };

    }
}
