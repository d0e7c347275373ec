namespace MailChatControl
{
    /// <summary>
    /// 邮件联系人TreeViewItem
    /// </summary>
    public class MailContactTreeViewItem : NotifyPropertyClass
    {
        private bool mShowChecked;
        private MCCheckedState mCheckedState;

        public bool ShowChecked
        {
            get { return false; }
            set { }
        }

        public MCCheckedState CheckedState
        {
            get { return MCCheckedState.UnChecked; }
            set { }
        }

        /// <summary>
        /// 已选中
        /// </summary>
        public bool IsChecked
        {
            get { return false; }
        }
    }
}
