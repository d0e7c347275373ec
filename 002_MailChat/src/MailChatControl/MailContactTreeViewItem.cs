/*
 * Keeps only a checkbox visibility flag and a check state for a mail contact node, and announces
 * IsChecked together with CheckedState whenever RefreshProperty reports a change, in the same way
 * as the contact tree node.
 */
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
            get { return mShowChecked; }
            set { mShowChecked = value; }
        }

        public MCCheckedState CheckedState
        {
            get { return mCheckedState; }
            set { if (RefreshProperty("CheckedState", ref mCheckedState, value)) OnPropertyChanged("IsChecked"); }
        }

        /// <summary>
        /// 已选中
        /// </summary>
        public bool IsChecked
        {
            get { return mCheckedState == MCCheckedState.Checked; }
        }
    }
}
