/*
 * Code-behind for the TextBoxXaml resource dictionary. Its constructor and its btnDelete_Click
 * handler both have empty bodies, so neither does anything when run.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Resources;

namespace SydaRix
{
    /// <summary>
    /// TextBoxXaml.xaml 的交互逻辑
    /// </summary>
    public partial class TextBoxXaml : ResourceDictionary
    {
        public TextBoxXaml()
        {
        }





        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {

        }
    }


}
