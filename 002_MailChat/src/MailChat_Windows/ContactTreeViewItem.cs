/*
 * Holds one contact-tree entry's type, name and icon as plain settable properties. The setters
 * only store the value, and the class raises no change notification, so anything displaying an
 * instance sees later changes only if it reads the properties again.
 */
using System.Windows.Media;

namespace MailChat
{
    public class ContactTreeViewItem
    {
        private ContactTreeViewItemType mType;
        private string mName;
        private ImageSource mIcon;
        public ContactTreeViewItemType Type
        {
            get
            {
                return mType;
            }
            set
            {
                mType = value;
            }
        }
        public string Name
        {
            get
            {
                return mName;
            }
            set
            {
                mName = value;
            }
        }
        public ImageSource Icon
        {
            get
            {
                return mIcon;
            }
            set
            {
                mIcon = value;
            }
        }
        public ContactTreeViewItem()
        {
        }
    }
}
