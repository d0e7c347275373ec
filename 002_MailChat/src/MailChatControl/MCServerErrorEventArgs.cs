/*
 * Event data pairing a server error type with an optional message, and a compact text form that
 * combines them.
 */
using System;
using System.Runtime.CompilerServices;
using MimeKit;

namespace MailChatControl
{
    public class MCServerErrorEventArgs : EventArgs
    {
        MCServerErrorType mType;
        string mMessage;

        public MCServerErrorType Type
        {
            get { return mType; }
            set { mType = value; }
        }
        public string Message
        {
            get { return mMessage; }
            set { mMessage = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // The numeric enum value is appended to the text. A message "timeout" with type value
            // 3 gives "timeout_3"; with no message the same type gives "un3".
            if (mMessage != null)
                return mMessage + "_" + (int)mType;
            return "un" + (int)mType;
        }
    }
}
