using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MailChatControl;

namespace SydaRix
{
    /// <summary>
    /// 通讯录中的用户（按邮箱，每个邮箱一个）
    /// </summary>
    public class User
    {
        private static Dictionary<MCMail, User> mUsers = new Dictionary<MCMail, User>();

        public static User Of(MCMail mcmMail)
        {
            User user;
            if (!mUsers.TryGetValue(mcmMail, out user))
            {
                user = new User() { Mail = mcmMail };
                mUsers[mcmMail] = user;
            }
            return user;
        }

        public MCMail Mail { get; private set; }

        public string Email
        {
            get { return Mail.Email; }
        }

        public string DisplayName
        {
            get { return Mail.DisplayName; }
        }

        public UserSelectMode SelectMode { get; set; }
    }

    public enum UserSelectMode
    {
        Check,
        NoCheck,
    }

    public enum MailCheckListViewItemSelectMode
    {
        Standard,
        Check,
    }

    /// <summary>
    /// 工作区：公司的全部用户
    /// </summary>
    public static class FrmWork
    {
        public static List<User> Users
        {
            get { return MCCompany.Instance.CompanyMailContact.Select(User.Of).ToList(); }
        }
    }

    /// <summary>
    /// 企业通讯录窗口的选择方式
    /// </summary>
    public class MCEPWindow
    {
        public MailCheckListViewItemSelectMode SelectMode { get; private set; }

        public void ToSelectMode(MailCheckListViewItemSelectMode mode)
        {
            SelectMode = mode;
        }
    }

    /// <summary>
    /// 发信统计：交给友盟统计
    /// </summary>
    public static class LoginStatisManager
    {
        public static void StartSendMailStatis(string strEvent, string strMail)
        {
            MailChat.UMengHelper.UmengSdk.UtrackPage(strEvent);
        }
    }

    public static class SmsEventMC
    {
        public const string GROUP_NOTICE = "GROUP_NOTICE";
    }

    public enum StyleColor
    {
        MenuMask,
    }

    /// <summary>
    /// 窗口样式
    /// </summary>
    public static class WindowsStyleManager
    {
        /// <summary>
        /// 去掉窗口的缩放与任务栏按钮（菜单遮罩式的弹出窗口）
        /// </summary>
        public static void DisableWindowStyle(StyleColor scColor, Window wdWindow)
        {
            wdWindow.ResizeMode = ResizeMode.NoResize;
            wdWindow.ShowInTaskbar = false;
        }
    }
}
