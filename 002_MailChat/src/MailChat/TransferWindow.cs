using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 确认转让群：把群转让给选中的成员
    /// </summary>
    public class TransferWindow : WindowMC
    {
        private TextBlock mText = new TextBlock { Margin = new Thickness(15), TextWrapping = TextWrapping.Wrap };
        private Button mOk = new Button { Content = "转让", Width = 70, Margin = new Thickness(0, 0, 10, 0) };
        private List<MCMail> mMails = new List<MCMail>();

        /// <summary>
        /// 转让的群
        /// </summary>
        public MCChatGroup Chat { get; set; }

        public TransferWindow()
        {
            Title = "转让群";
            Width = 360;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Button btnCancel = new Button { Content = "取消", Width = 70 };
            StackPanel spButtons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(15) };
            spButtons.Children.Add(mOk);
            spButtons.Children.Add(btnCancel);
            StackPanel spMain = new StackPanel();
            spMain.Children.Add(mText);
            spMain.Children.Add(spButtons);
            Content = spMain;
            mOk.Click += Ok_Click;
            btnCancel.Click += (sender, e) => Close();
        }

        /// <summary>
        /// 选中的成员：只能转让给一位
        /// </summary>
        public void SetMailMessage(List<MCMail> listMail)
        {
            mMails = listMail;
            mOk.IsEnabled = listMail.Count == 1;
            mText.Text = listMail.Count == 1 ? "确定将群转让给 " + MCChatManage.GetChatListViewItemContent(null, listMail[0]) + "？" : "只能转让给一位成员";
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            MCServerResult mcsrResult = MCGroupManage.Instance.TransferGroup(Chat.Id, mMails.Single());
            if (!mcsrResult.isSucceed)
            {
                MessageBoxMC.ShowMessage(mcsrResult.msg, this);
            }
            WindowResult = mcsrResult.isSucceed;
            Close();
        }
    }
}
