using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace MailChat
{
    /// <summary>
    /// 消息框按钮：图标加文字
    /// </summary>
    public class MessageBoxWindowItem : Button
    {
        public MessageBoxWindowItem(Icon icon, string strText, RoutedEventHandler rehClick)
        {
            StackPanel spContent = new StackPanel() { Orientation = Orientation.Horizontal };
            if (icon != null)
            {
                spContent.Children.Add(new System.Windows.Controls.Image()
                {
                    Width = 16,
                    Height = 16,
                    Margin = new Thickness(0, 0, 4, 0),
                    Source = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions())
                });
            }
            spContent.Children.Add(new TextBlock() { Text = strText, VerticalAlignment = VerticalAlignment.Center });
            this.Content = spContent;
            this.MinWidth = 70;
            this.Margin = new Thickness(5, 0, 0, 0);
            this.Click += rehClick;
        }
    }
}
