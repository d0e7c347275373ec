/*
 * Event data carrying one flag, IsRun, which is false when the constructor gets no argument.
 */
using System;

namespace MailChatControl
{
    /// <summary>
    /// DesktopEventArgs
    /// </summary>
    public class DesktopEventArgs : EventArgs
    {
        private bool mIsRun = false;

        public bool IsRun {
            get { return mIsRun;  }
            set { mIsRun = value; }
        }

        public DesktopEventArgs(bool isRun = false)
        {
            IsRun = isRun;
        }
    }
}
