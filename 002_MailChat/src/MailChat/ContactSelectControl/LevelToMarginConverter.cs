/*
 * Turns a tree item's nesting level into a left indent of 5 units per level; for example, level 3
 * gives a left margin of 15 and level 0 gives none.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Windows.Controls;

namespace MailChat
{
    /// <summary>
    /// 层级转边距值Converter
    /// </summary>
    public class LevelToMarginConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value that is not a boxed Int32, including null, gets no indent.
            if (!(value is Int32))
                return new Thickness(0, 0, 0, 0);

            //转换公式 层级*5
            return new Thickness(System.Convert.ToInt32(value) * 5, 0, 0, 0);

        }

        /// <summary>
        /// The binding is one-way; converting back always gives 0.
        /// </summary>
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return 0;
        }

    }
}
