using System;

namespace MailChat
{
    /// <summary>
    /// 联系人树中选中了一项
    /// </summary>
    public class ContactTreeViewItemSelectedEventArgs : EventArgs
    {
        public ContactTreeViewItemSelectedEventArgs(object objItem)
        {
            Item = objItem;
        }

        public object Item { get; private set; }
    }
}
