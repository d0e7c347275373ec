using System.Windows.Controls;

namespace MailChat
{
    public static class TreeViewExtensions
    {
        /// <summary>
        /// 滚动树使项可见
        /// </summary>
        public static void ScrollIntoView(this TreeView tvTree, TreeViewItem tviItem)
        {
            tviItem.BringIntoView();
        }
    }
}
