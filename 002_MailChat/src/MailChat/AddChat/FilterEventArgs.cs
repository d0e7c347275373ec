/*
 * Event data for FilterTextBox's Filter event: the kind of key or text event and the box's text at
 * that moment. FilterText and FilterKey both return FilterValue.
 */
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

        /// <summary>
        /// 过滤文字（同 FilterValue）
        /// </summary>
        public string FilterText
        {
            get { return mFilterValue; }
        }

        public string FilterKey
        {
            get { return mFilterValue; }
        }
    }
}
