/*
 * A leaf of the personal contact tree that wraps one mail, with an optional title and the chat it
 * belongs to; DisplayName shows the title, or the address when no title is set.
 */
namespace MailChatControl
{
    public class MCContact : PersonalContactTreeViewItem
    {
        private MCMail mMail;

        public MCMail Mail
        {
            get { return mMail; }
            set { mMail = value; }
        }

        /// <summary>
        /// 显示的称呼
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 联系人所在的会话
        /// </summary>
        public MCChat OwnerMailSpace { get; set; }

        /// <summary>
        /// 显示名：称呼，没有时为邮箱
        /// </summary>
        public string DisplayName
        {
            // Null when Title is empty and Mail is null.
            get { return string.IsNullOrEmpty(Title) ? mMail?.Email : Title; }
        }
    }
}
