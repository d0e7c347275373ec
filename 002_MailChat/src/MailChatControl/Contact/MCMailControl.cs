using System.Windows.Controls;

namespace MailChatControl
{
    /// <summary>
    /// 显示一个邮箱（MCMail 为 DataContext）的控件
    /// </summary>
    public class MCMailControl : UserControl
    {
        /// <summary>
        /// 按当前数据重绘
        /// </summary>
        public void Print()
        {
            this.InvalidateVisual();
        }
    }
}
