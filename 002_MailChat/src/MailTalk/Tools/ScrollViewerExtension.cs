using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MailTalk.Tools
{
    /// <summary>
    /// 取控件内部的滚动条
    /// </summary>
    public static class ScrollViewerExtension
    {
        /// <summary>
        /// 可视树中的第一个 ScrollViewer（没有时为 null）
        /// </summary>
        public static ScrollViewer GetScrollViewer(this DependencyObject doElement)
        {
            if (doElement is ScrollViewer)
            {
                return (ScrollViewer)doElement;
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(doElement); i++)
            {
                ScrollViewer svResult = GetScrollViewer(VisualTreeHelper.GetChild(doElement, i));
                if (svResult != null)
                {
                    return svResult;
                }
            }
            return null;
        }
    }
}
