/*
 * Binding converter that shows an element when the bound bool is true and collapses it otherwise,
 * so it takes no layout space. ConvertBack returns null, so the binding works one-way only.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace MailChat
{
    public class BoolToVisibilityCollapsed : System.Windows.Data.IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            if ((bool)value == true)
                return Visibility.Visible;
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
