/*
 * Adds FindChild as an extension on any DependencyObject for looking up a named FrameworkElement;
 * its body returns null for every name.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
namespace MailChat
{
    public static class FrameworkElementHelper
    {
        public static FrameworkElement FindChild(this DependencyObject doParent, string strName)
        {
            return null;
        }
    }
}
