using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 群成员块：名字与邮箱，可勾选；右键菜单为“设为管理员”“取消管理员”（菜单项的 Tag 为本块）
    /// </summary>
    public class MailSimpleInfo : UserControlMC
    {
        private TextBlock mName = new TextBlock { VerticalAlignment = VerticalAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis };
        private CheckBox mChecked = new CheckBox { VerticalAlignment = VerticalAlignment.Center, Visibility = Visibility.Collapsed, IsHitTestVisible = false };
        private MCMail mCurrentMail;

        public MailSimpleInfo()
        {
            DockPanel dpMain = new DockPanel();
            dpMain.Children.Add(mChecked);
            dpMain.Children.Add(mName);
            Content = dpMain;
            mChecked.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsSelected") { Source = this });
            ContextMenu = new ContextMenu();
            ContextMenu.Items.Add(new MenuItem { Header = "设为管理员", Tag = this });
            ContextMenu.Items.Add(new MenuItem { Header = "取消管理员", Tag = this });
        }

        /// <summary>
        /// 成员
        /// </summary>
        public MCMail CurrentMail
        {
            get { return mCurrentMail; }
            set
            {
                mCurrentMail = value;
                mName.Text = value == null ? "" : MCChatManage.GetChatListViewItemContent(null, value);
                ToolTip = value == null ? null : value.Mail;
            }
        }

        /// <summary>
        /// 是否显示勾选框
        /// </summary>
        public bool CheckedVisible
        {
            get { return mChecked.Visibility == Visibility.Visible; }
            set { mChecked.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }
    }
}

namespace MailChat
{
    public static class MailSimpleInfoExtensions
    {
        /// <summary>
        /// 这些成员块的名字
        /// </summary>
        public static IEnumerable<string> GetNames(this IEnumerable<MailSimpleInfo> listInfos)
        {
            return listInfos.Select(m => m.CurrentMail == null ? null : m.CurrentMail.Name);
        }
    }
}
