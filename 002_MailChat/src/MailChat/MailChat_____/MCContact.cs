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
    }
}
