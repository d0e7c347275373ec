using System.Collections.Generic;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 选中同步的网盘文件夹（NetDiskControl.AllPaths），ItemTitle 为显示的文字
    /// </summary>
    public class NetDiskAllPaths : NotifyPropertyClass
    {
        private string mItemTitle;

        public bool IsAll { get; set; }

        public List<string> Paths { get; set; } = new List<string>();

        public string ItemTitle
        {
            get { return mItemTitle; }
            set { RefreshProperty("ItemTitle", ref mItemTitle, value); }
        }

        /// <summary>
        /// 全部文件夹，或以分号分隔的各个文件夹
        /// </summary>
        public string GetAllPath()
        {
            return IsAll ? "全部文件夹" : string.Join("; ", Paths);
        }
    }
}
