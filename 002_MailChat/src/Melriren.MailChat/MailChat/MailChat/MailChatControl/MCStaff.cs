
namespace MailChatControl
{
    public class MCStaff : EISContactTreeViewItem
    {
        #region 属性
        private MCMail mMail;
        public MCMail Mail
        {
            get { return mMail; }
            set { mMail = value; }
        }
        #endregion
    }
}
