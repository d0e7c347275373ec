using System.Windows;
using System.Windows.Media;

namespace Tools
{
    /// <summary>
    /// 在可视树中查找元素
    /// </summary>
    public static class WPFElementHelper
    {
        /// <summary>
        /// 第一个该类型的子孙元素（先应用模板）
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject doParent) where T : DependencyObject
        {
            FrameworkElement feParent = doParent as FrameworkElement;
            if (feParent != null)
            {
                feParent.ApplyTemplate();
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(doParent); i++)
            {
                DependencyObject doChild = VisualTreeHelper.GetChild(doParent, i);
                T tFound = doChild as T ?? FindVisualChild<T>(doChild);
                if (tFound != null)
                {
                    return tFound;
                }
            }
            return null;
        }
    }
}
