/*
 * Writes the settings file Server.txt in the application's base directory as one line holding an
 * API address and a push address joined by "[split]". The radio buttons choose the mode. Default
 * mode creates the file with built-in addresses only when it does not yet exist. Custom mode
 * writes the two entered addresses and replaces any existing content. Either path ends the dialog
 * with DialogResult true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.IO;
using System.Security.Cryptography;

namespace SydaRix
{
    /// <summary>
    /// ShortcutInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ShortcutInfoWindow : WindowMC
    {
        public ShortcutInfoWindow()
        {
            InitializeComponent();
            this.FlatWindowStyle = false;
            this.Width = MCLocal.SKINFRAME_WIDTH;
            this.Height = MCLocal.SKINFRAME_HEIGHT;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void rb_default_Click(object sender, RoutedEventArgs e)
        {
            // Default mode hides the custom address inputs.
            gd_custom.Visibility = Visibility.Collapsed;
        }

        private void rb_custom_Click(object sender, RoutedEventArgs e)
        {
            gd_custom.Visibility = Visibility.Visible;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // If neither radio button is checked, nothing happens and the window stays open.
            if (rb_default.IsChecked == true)      
            {
                GenerateDefault();
            }
            else if (rb_custom.IsChecked == true)
            {
                GenerateCustom();
            }
            
        }

        private void GenerateDefault()
        {           
            string filePath = System.AppDomain.CurrentDomain.BaseDirectory + "Server.txt";

            // An existing file is left untouched, so previously saved custom addresses are kept.
            if (!File.Exists(filePath))
            {
                FileStream create = new FileStream(filePath, FileMode.OpenOrCreate);
                StreamWriter sw = new StreamWriter(create);
                sw.WriteLine("https://api.server.example[split]tcp://push.server.example:11883");
                // Disposing the writer also closes the underlying FileStream.
                sw.Dispose();
                sw.Close();
            }
            this.DialogResult = true;
        }

        private void GenerateCustom()
        {
            string filePath = System.AppDomain.CurrentDomain.BaseDirectory + "Server.txt";

            // Both fields must be non-empty. Text made only of spaces passes this check.
            if (server_api.Text == "" || server_api.Text == null) {
                MCGlobal.ShowMessage("请输入API地址", MessageBoxOwner.SydaRixWindow);
                return;
            }
            if (server_emq.Text == "" || server_emq.Text == null)
            {
                MCGlobal.ShowMessage("请输入推送地址", MessageBoxOwner.SydaRixWindow);
                return;
            }
            if (System.IO.File.Exists(filePath))
            {
                // FileMode.Create truncates the existing file, so no old text remains after the
                // new line.
                FileStream create = new FileStream(filePath, FileMode.Create);
                StreamWriter sw = new StreamWriter(create);
                sw.WriteLine(server_api.Text + "[split]" + server_emq.Text);
                sw.Dispose();
                sw.Close();
            }
            else
            {
                FileStream create = new FileStream(filePath, FileMode.OpenOrCreate);
                StreamWriter sw = new StreamWriter(create);
                sw.WriteLine(server_api.Text + "[split]" + server_emq.Text);
                sw.Dispose();
                sw.Close();
            }
            this.DialogResult = true;


        }

        private void CloseThis()
        {
            this.DialogResult = false;
        }
    }
}
