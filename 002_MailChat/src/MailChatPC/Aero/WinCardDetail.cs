using System.Linq;
using System.Windows.Controls;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 名片详情：名字与邮箱
    /// </summary>
    public class WinCardDetail : WindowMC
    {
        private MCMediaItem mCard;

        public WinCardDetail()
        {
            Title = "个人名片";
            Width = 320;
            SizeToContent = System.Windows.SizeToContent.Height;
        }

        public MCMediaItem Card
        {
            get { return mCard; }
            set
            {
                mCard = value;
                Content = new TextBlock()
                {
                    Margin = new System.Windows.Thickness(16),
                    TextWrapping = System.Windows.TextWrapping.Wrap,
                    Text = mCard.Name + "\n" + string.Join("\n", mCard.Emails.Select(mmiEmail => mmiEmail.Email)),
                };
            }
        }
    }
}
