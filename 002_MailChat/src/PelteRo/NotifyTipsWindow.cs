using System.Windows;
using System.Windows.Controls;

namespace PelteRo
{
    /// <summary>
    /// 提示窗口：一段文字
    /// </summary>
    public class NotifyTipsWindow : Window
    {
        public NotifyTipsWindow(string strTips)
        {
            Title = strTips;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Content = new TextBlock { Text = strTips, Margin = new Thickness(20), TextWrapping = TextWrapping.Wrap, MaxWidth = 360 };
        }

        /// <summary>
        /// 显示在owner之上；bModal时等待关闭
        /// </summary>
        public void Show(Window owner, bool bModal)
        {
            Owner = owner;
            if (bModal)
            {
                ShowDialog();
            }
            else
            {
                Show();
            }
        }
    }
}
