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

        /// <summary>
        /// 列表中内容为该文字的项，没有时为 null
        /// </summary>
        public static System.Windows.Controls.ListViewItem FindNameToListViewItem(System.Windows.Controls.ListView lvList, string strContent)
        {
            foreach (object objItem in lvList.Items)
            {
                System.Windows.Controls.ListViewItem lviItem = objItem as System.Windows.Controls.ListViewItem ?? lvList.ItemContainerGenerator.ContainerFromItem(objItem) as System.Windows.Controls.ListViewItem;
                if (lviItem != null && lviItem.Content as string == strContent)
                {
                    return lviItem;
                }
            }
            return null;
        }
    }
}
