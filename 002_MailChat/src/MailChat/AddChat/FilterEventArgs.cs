using System;

using MailChatControl;

namespace MailChat
{
    public class FilterEventArgs : EventArgs
    {
        private FilterEventType mType;

        public FilterEventType Type
        {
            get { return mType; }

            set { mType = value; }
        }

        private string mFilterValue;

        public string FilterValue
        {
            get { return mFilterValue; }

            set { mFilterValue = value; }
        }
    }
}
