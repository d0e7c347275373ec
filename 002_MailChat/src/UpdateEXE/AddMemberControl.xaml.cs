/*
 * Turns mouse events on a bordered control into one Click event and highlights the border while
 * the pointer is over the control. Pressing the left button sets a flag, pressing any other button
 * clears it, and a left release raises Click only if the flag is still set.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace MailChat
{
    public partial class AddMemberControl : UserControlMC
    {
        private bool mIsPressed;

        /// <summary>
        /// 单击（添加成员）
        /// </summary>
        public event RoutedEventHandler Click;

        public AddMemberControl()
        {
            InitializeComponent();
        }

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            bdBorder.BorderBrush = SystemColors.HighlightBrush;
        }


        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            bdBorder.BorderBrush = Brushes.Gray;
            // Clearing the flag here means that pressing, moving out and coming back before the
            // release does not raise Click.
            mIsPressed = false;
        }


        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            mIsPressed = e.ChangedButton == MouseButton.Left;
        }


        private void UserControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (mIsPressed && e.ChangedButton == MouseButton.Left)
            {
                Click?.Invoke(this, new RoutedEventArgs());
            }
            mIsPressed = false;
        }
    }
}
