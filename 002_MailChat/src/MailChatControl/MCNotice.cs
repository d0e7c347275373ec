namespace MailChatControl
{
    /// <summary>
    /// 系统通知
    /// </summary>
    public class MCNotice : NotifyPropertyClass
    {
        private string mId;
        public string Id
        {
            get { return mId; }
            set { mId = value; }
        }

        private string mSubject;
        /// <summary>
        /// 标题
        /// </summary>
        public string Subject
        {
            get { return mSubject; }
            set { mSubject = value; }
        }

        private string mHtmlContent;
        /// <summary>
        /// 内容（HTML）
        /// </summary>
        public string HtmlContent
        {
            get { return mHtmlContent; }
            set { mHtmlContent = value; }
        }

        private int mDatatype;
        /// <summary>
        /// 数据类型（99 可转发）
        /// </summary>
        public int Datatype
        {
            get { return mDatatype; }
            set { mDatatype = value; }
        }

        private int mType;
        public int Type
        {
            get { return mType; }
            set { mType = value; }
        }
    }
}
