using System.Collections.Generic;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 联系人信息：标题与职员
    /// </summary>
    public class ContactInfoControl : UserControlMC
    {
        public string Title { get; set; }

        public List<MCStaffInfo> mStaffInfoItem = new List<MCStaffInfo>();

        /// <summary>
        /// 返回上一级
        /// </summary>
        public object BackClick
        {
            get { return GetValue(BackClickProperty); }
        }
    }

    /// <summary>
    /// 从联系人发起群聊：勾选联系人后建群（AddChatWindow）
    /// </summary>
    public class LaunchGroupChatWindow : AddChatWindow
    {
        public LaunchGroupChatWindow()
            : base(new List<MCMail>())
        {
        }
    }
}
