/*
 * A binding converter that hides an element when the bound value is true or the integer 0, and
 * shows it otherwise; ConvertBack returns null.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace MailChat
{
    public class IntEqualZeroToVisibility : IValueConverter
    {
        /// <summary>
        /// Convert继承于IValueConverter
        /// 为第一转换方法，将source绑定源的值传入,经过logic后,传往target绑定对象.
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="targetType">类型</param>
        /// <param name="parameter">参数</param>
        /// <param name="culture">区域性</param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            Boolean blnBool;
            // A value whose text parses as a bool is used directly. Otherwise the text must parse
            // as an int, and int.Parse throws if it does not.
            if (!Boolean.TryParse(value.ToString(), out blnBool))
            {
                blnBool = int.Parse(value.ToString()) == 0;
            }

            // For example, "True" or "0" gives Hidden, while "False", "5" or "-3" gives Visible.
            return (blnBool ? Visibility.Hidden : Visibility.Visible);
        }

        /// <summary>
        /// ConvertBack继承于IValueConverter
        /// 当数据绑定为TwoWay或OneWayToSource的时候,将会向数据源方向反方向回传数据,在这回传数据之前,作转换处理.
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="targetType">类型</param>
        /// <param name="parameter">参数</param>
        /// <param name="culture">区域性</param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            return null;

        }
    }
}
