using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MailChat
{
    /// <summary>
    /// 可视树的查找与树的选中
    /// </summary>
    public static class VisualTreeExtensions
    {
        public static T GetFirstVisualChild<T>(this DependencyObject doParent) where T : DependencyObject
        {
            return Tools.WPFElementHelper.FindVisualChild<T>(doParent);
        }

        /// <summary>
        /// 全部该类型的子孙元素
        /// </summary>
        public static IEnumerable<T> GetVisualDescendent<T>(this DependencyObject doParent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(doParent); i++)
            {
                DependencyObject doChild = VisualTreeHelper.GetChild(doParent, i);
                if (doChild is T)
                {
                    yield return (T)doChild;
                }
                foreach (T tChild in GetVisualDescendent<T>(doChild))
                {
                    yield return tChild;
                }
            }
        }

        public static T GetFirstVisualDescendent<T>(this DependencyObject doParent) where T : DependencyObject
        {
            return doParent.GetVisualDescendent<T>().FirstOrDefault();
        }

        /// <summary>
        /// 选中第一项
        /// </summary>
        public static void SelectFirst(this TreeView tvTree)
        {
            TreeViewItem tviFirst = tvTree.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;
            if (tviFirst != null)
            {
                tviFirst.IsSelected = true;
                tviFirst.BringIntoView();
            }
        }

        /// <summary>
        /// 选中内容为该文字的项
        /// </summary>
        public static void SelectTag(this TreeView tvTree, string strTag)
        {
            TreeViewItem tviTag = tvTree.GetVisualDescendent<TreeViewItem>().FirstOrDefault(t => object.Equals(t.Header, strTag) || object.Equals(t.Tag, strTag));
            if (tviTag != null)
            {
                tviTag.IsSelected = true;
                tviTag.BringIntoView();
            }
        }
    }
}
