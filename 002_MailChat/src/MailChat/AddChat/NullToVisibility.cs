/*
 * Binding converter that shows an element only while the bound value is null and collapses it
 * otherwise. ConvertBack returns null, so the binding works one-way only.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace MailChat
{
    public class NullToVisibility : System.Windows.Data.IValueConverter
    {
        #region IValueConverter 成员

        public object Convert(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            return (value == null) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
