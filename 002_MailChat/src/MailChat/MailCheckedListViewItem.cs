using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 可勾选的成员列表项：Tag 或 TreeModel.Mail（同 User）为成员邮箱，勾选的项以高亮底色显示
    /// </summary>
    public class MailCheckedListViewItem : ListViewItem
    {
        /// <summary>
        /// 勾选状态与成员
        /// </summary>
        public class MailCheckedModel
        {
            private readonly MailCheckedListViewItem mItem;
            private bool mChecked;

            public MailCheckedModel(MailCheckedListViewItem mclviItem)
            {
                mItem = mclviItem;
            }

            public bool Checked
            {
                get { return mChecked; }
                set
                {
                    mChecked = value;
                    mItem.Background = value ? SystemColors.HighlightBrush : Brushes.Transparent;
                }
            }

            public MCMail Mail { get; set; }
        }

        private MailCheckedModel mTreeModel;

        public MailCheckedListViewItem()
        {
            mTreeModel = new MailCheckedModel(this);
            DataContext = this;
        }

        public MailCheckedListViewItem(string strContent) : this()
        {
            Content = strContent;
        }

        public MailCheckedModel TreeModel
        {
            get { return mTreeModel; }
        }

        /// <summary>
        /// 成员（同 TreeModel.Mail）
        /// </summary>
        public MCMail User
        {
            get { return mTreeModel.Mail; }
            set { mTreeModel.Mail = value; }
        }

        /// <summary>
        /// 是否勾选（同 TreeModel.Checked）
        /// </summary>
        public bool IsChecked
        {
            get { return mTreeModel.Checked; }
            set
            {
                mTreeModel.Checked = value;
            }
        }

        /// <summary>
        /// 显示的文字（同 Content）
        /// </summary>
        public string ListItemContent
        {
            get { return Content as string; }
            set { Content = value; }
        }

        public MailCheckedListViewItem NextItem { get; set; }

        public MailCheckedListViewItem PreviousItem { get; set; }
    }
}
