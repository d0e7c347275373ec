using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;


namespace MailChatControl
{
    public class MCMailContact : MailContactTreeViewItem
    {
        public MCMail Mail
        {
            get { return this.mMail; }
            set { this.mMail = value;}
        }
        private MCMail mMail = null;



        public MCMailContact()
        {

        }
    }
}
