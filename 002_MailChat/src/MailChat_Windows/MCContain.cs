using System.Windows;
using System.Windows.Controls;

namespace MailChat
{
    /// <summary>
    /// 装着一个控件的窗口：确定时 WindowResult 为 true
    /// </summary>
    public class MCContain : WindowMC
    {
        public MCContain(Window wdOwner, FrameworkElement feContent, bool blnResize, string strTitle, bool blnShowButtons, Size szSize)
        {
            Owner = wdOwner;
            Title = strTitle;
            Width = szSize.Width;
            Height = szSize.Height;
            ResizeMode = blnResize ? ResizeMode.CanResize : ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            DockPanel dpMain = new DockPanel();
            if (blnShowButtons)
            {
                StackPanel spButtons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(10) };
                Button btnOk = new Button { Content = "确定", Width = 80, IsDefault = true };
                btnOk.Click += delegate { WindowResult = true; Close(); };
                spButtons.Children.Add(btnOk);
                spButtons.Children.Add(new Button { Content = "取消", Width = 80, IsCancel = true, Margin = new Thickness(10, 0, 0, 0) });
                DockPanel.SetDock(spButtons, Dock.Bottom);
                dpMain.Children.Add(spButtons);
            }
            dpMain.Children.Add(feContent);
            Content = dpMain;
        }
    }
}
