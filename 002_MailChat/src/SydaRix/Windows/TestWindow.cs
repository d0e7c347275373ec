/*
 * Turns any mouse-button press on the grid into a left-button MouseDown raised on the window
 * itself, reusing the original mouse device and timestamp.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Security.Cryptography;

namespace SydaRix
{
    /// <summary>
    /// TestWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TestWindow : WindowMC
    {
        public TestWindow()
        {
            InitializeComponent();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            MouseButtonEventArgs mb = new MouseButtonEventArgs(e.MouseDevice, (Int32)e.Timestamp, MouseButton.Left);
            mb.RoutedEvent = MouseDownEvent;
            this.RaiseEvent(mb);
        }
    }
}
