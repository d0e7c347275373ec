using System;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// ContactSelectControl.xaml 的交互逻辑
    /// </summary>
    public partial class ContactSelectControl : UserControlMC
    {
        object mSelectedItem;
        public object SelectedItem
        {
            get { return mSelectedItem; }
            set { }
        }
        public event EventHandler SelectedItemChanged;

        public ContactSelectControl()
        {
            InitializeComponent();
        }

        private void conEIS_SelectedItemChanged(object sender, EventArgs e)
        {
            mSelectedItem = conEIS.SelectedItem;
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, new EventArgs());
            }
        }
        private void conMail_SelectedItemChanged(object sender, EventArgs e)
        {
            mSelectedItem = conMail.SelectedItem;
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, new EventArgs());
            }
        }
        private void conGroup_SelectedItemChanged(object sender, EventArgs e)
        {
            mSelectedItem = conGroup.SelectedItem;
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, new EventArgs());
            }
        }
        private void conImportantComtact_SelectedItemChanged(object sender, EventArgs e)
        {
            mSelectedItem = conImportantComtact.SelectedItem;
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, new EventArgs());
            }
        }

        public void RefreshSelectedItem()
        {
            if (mSelectedItem == null)
            {
                return;
            }
            MailChatControl.MCMail mcmMail = mSelectedItem as MailChatControl.MCMail;
            if (mcmMail != null)
            {
                SelectedMail(mcmMail);
            }
            else
            {
                MailChatControl.EISContactTreeViewItem eisItem = mSelectedItem as MailChatControl.EISContactTreeViewItem;
                if (eisItem != null)
                {
                    SelectedEISContact(eisItem);
                }
            }
        }

        public void SelectedMail(MailChatControl.MCMail mcmMail)
        {
            conEIS.Visibility = System.Windows.Visibility.Hidden;
            conMail.Visibility = System.Windows.Visibility.Visible;
            conGroup.Visibility = System.Windows.Visibility.Hidden;
            conImportantComtact.Visibility = System.Windows.Visibility.Hidden;
            conMail.SelectedMail(mcmMail);
        }

        public void SelectedEISContact(MailChatControl.EISContactTreeViewItem eisItem)
        {
            conEIS.Visibility = System.Windows.Visibility.Visible;
            conMail.Visibility = System.Windows.Visibility.Hidden;
            conGroup.Visibility = System.Windows.Visibility.Hidden;
            conImportantComtact.Visibility = System.Windows.Visibility.Hidden;
            conEIS.SelectedTreeViewItem(eisItem);
        }

        private void conContact_BackClick(object sender, EventArgs e)
        {
        }

        private void conImportantComtact_ContactTreeViewItemSelected(object sender, ContactTreeViewItemSelectedEventArgs e)
        {
            mSelectedItem = conImportantComtact.SelectedItem;
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, new EventArgs());
            }
        }

        private void conPersonal_SelectedItemChanged(object sender, EventArgs e)
        {
            mSelectedItem = conMail.SelectedItem;
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, new EventArgs());
            }
        }
       
    }
}
