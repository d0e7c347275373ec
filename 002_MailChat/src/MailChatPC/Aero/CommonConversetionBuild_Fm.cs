using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MailChatControl;

namespace CommonFm.CommonWindow
{
    /// <summary>
    /// 转发消息：选会话，把消息的文字发到所选的会话
    /// </summary>
    public class CommonConversetionBuild_Fm : Window
    {
        public List<MCMessage> mlirListMessage;

        public List<MCMessage> ListMessage { get; set; }

        private ListBox mChats = new ListBox();

        public CommonConversetionBuild_Fm()
        {
            Title = "转发";
            Width = 300;
            Height = 400;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            mChats.ItemsSource = MCChatsMgr.Instance.Chats;
            Button btnOk = new Button { Content = "转发", Margin = new Thickness(4) };
            btnOk.Click += (sender, e) =>
            {
                if (mChats.SelectedItem is MCChat mccChat)
                {
                    foreach (MCMessage msg in ListMessage)
                    {
                        mccChat.SendMessage(msg.Content, new List<string>());
                    }
                }
                Close();
            };
            DockPanel dpMain = new DockPanel();
            DockPanel.SetDock(btnOk, Dock.Bottom);
            dpMain.Children.Add(btnOk);
            dpMain.Children.Add(mChats);
            Content = dpMain;
        }
    }
}

namespace MailChat
{
    /// <summary>
    /// 在记录中搜索：关闭时 cmLog 为含输入文字的消息
    /// </summary>
    public class FrmSearchMessage : Window
    {
        public List<MCMessage> cmLog;

        private TextBox mKey = new TextBox { Margin = new Thickness(4) };

        public FrmSearchMessage()
        {
            Title = "搜索";
            Width = 300;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Button btnOk = new Button { Content = "搜索", Margin = new Thickness(4), IsDefault = true };
            btnOk.Click += (sender, e) => Close();
            Closed += (sender, e) => cmLog = cmLog.Where(m => (m.Content ?? "").Contains(mKey.Text)).ToList();
            StackPanel spMain = new StackPanel();
            spMain.Children.Add(mKey);
            spMain.Children.Add(btnOk);
            Content = spMain;
        }
    }
}
