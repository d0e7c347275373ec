/*
 * Holds the data of one call as plain settable properties: chat and phone identifiers, caller and
 * called, start and end times as long values, the call type, and the recording outcome. It has no
 * logic of its own, and nothing here checks the values.
 */
namespace MailChatControl
{
    public class DialResult
    {
        private string mChat;
        public string Chat { get; set; }

        private string mPhone;
        public string Phone { get; set; }

        /// <summary>
        /// 呼叫方的手机
        /// </summary>
        public string Mobile { get; set; }

        private string mDailPhone;
        public string DailPhone { get; set; }

        private string mDialId;
        public string DialId { get; set; }

        private Tools.CallType mCallType;
        public Tools.CallType CallType { get; set; }

        private string mCaller;
        public string Caller { get; set; }

        private string mCalled;
        public string Called { get; set; }

        private long mStartTime;
        public long StartTime { get; set; }

        private long mEndTime;
        public long EndTime { get; set; }

        /// <summary>
        /// Until set, RecordSucceed is false and RecordFileHandle is zero.
        /// </summary>
        public bool mRecordSucceed;
        public bool RecordSucceed { get; set; }

        public int mRecordFileHandle;
        public int RecordFileHandle { get; set; }

        public string mRecordFile;
        public string RecordFile { get; set; }

        private string mRecordKey;
        public string RecordKey { get; set; }

        /// <summary>
        /// Returns an empty string instead of the type name, so logging or interpolating a
        /// DialResult shows no text.
        /// </summary>
        public override string ToString()
        {
            return "";
        }
    }
}
