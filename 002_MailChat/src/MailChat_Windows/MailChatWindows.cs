using System.Windows.Controls;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 邮件会话窗口：会话、成员与联系人（程序中没有打开它的地方）
    /// </summary>
    public class MailChatWindows : WindowMC
    {
        public MCChat mChat;
        public TextBlock lblChatText = new TextBlock();
        public WrapPanel wpMaillInfo = new WrapPanel();
        public WrapPanel wpMailContact = new WrapPanel();

        /// <summary>
        /// 显示会话
        /// </summary>
        public void ShowMail(MCChat mccChat)
        {
            mChat = mccChat;
            lblChatText.Text = mccChat.Name;
        }
    }

    /// <summary>
    /// 群信息窗口：标题为群名
    /// </summary>
    public class GroupInfoWindows : WindowMC
    {
        public string GroupName
        {
            get { return Title; }
            set { Title = value; }
        }
    }
}
