using System.Collections;
using System.Collections.Generic;
using System.Windows;

namespace MailChat
{
    /// <summary>
    /// 界面工具
    /// </summary>
    public static class MCUtility
    {
        public static readonly MCWindowsManagement UWindowsManagement = new MCWindowsManagement();
    }

    /// <summary>
    /// 打开的子窗口
    /// </summary>
    public class MCWindowsManagement
    {
        private List<Window> mWindows = new List<Window>();

        public List<Window> Windows
        {
            get { return mWindows; }
        }

        public void AddWindow(Window wdWindow)
        {
            mWindows.Add(wdWindow);
            wdWindow.Closed += (sender, e) => mWindows.Remove(wdWindow);
        }

        /// <summary>
        /// 拖动窗口
        /// </summary>
        public void DragMove(Window wdWindow)
        {
            wdWindow.DragMove();
        }
    }

    /// <summary>
    /// 联系人过滤的结果
    /// </summary>
    public static class FilterModel
    {
        private static IEnumerable mItems = new object[0];

        public static IEnumerable Items
        {
            get { return mItems; }
        }

        public static string FilterText { get; private set; }

        public static void GetFilterItem(string strFilter, IEnumerable items)
        {
            FilterText = strFilter;
            mItems = items ?? new object[0];
        }
    }
}
