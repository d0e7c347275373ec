using System.Windows.Input;

namespace MailChat
{
    public partial class RemoveMemberControl : UserControlMC
    {
        public RemoveMemberControl()
        {
            InitializeComponent();
        }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
        }


        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
        }



        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }


        private void UserControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
