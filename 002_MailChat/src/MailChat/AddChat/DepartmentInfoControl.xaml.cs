using System.Windows;
using System.Windows.Controls;


using MailChatControl;
using System.Web;

namespace MailChat
{
    public partial class DepartmentInfoControl : UserControlMC
    {
        public DepartmentInfoControl()
        {
            InitializeComponent();
        }

        private void btnChat_Click(object sender, RoutedEventArgs e)
        {
            DepartmentInfoWindow difWindow = (DepartmentInfoWindow) WindowMC.GetWindowOwned(this);

            if (difWindow != null)
            {
                MCChat mccChat = new MCChat();

                mccChat.ID = difWindow.Department.ID;
                mccChat.Name = difWindow.Department.Name;

                AddChatWindow.ShowAddChat(mccChat);

                difWindow.Close();

            }
        }


    }
}
