/*
 * Code-behind for a user-info control whose constructor loads its XAML; both border mouse handlers
 * have empty bodies, so mouse moves and presses on the border do nothing here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MailChatControl;

namespace SydaRix
{
    public partial class UserInfoControl : UserControlMC
    {
        public UserInfoControl()
        {
            InitializeComponent();
        }

        #region "MyHandlers"
        /// <summary>
        /// 移动窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Border_MouseMove(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// 移动窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        #endregion
    }
}
