/*
 * Holds the contact details tied to one MCMail: name, phone and other information, plus remark and
 * P-prefixed values that other code can set. The constructor stores the mail and computes Use.
 * RemoveMCMail detaches the mail only when it is the linked one and then recomputes Use.
 * RefreshPerson runs the four refresh steps in order.
 */
using System.Collections.Generic;

namespace MailChatControl
{
    /// <summary>
    /// 作为EISClient_Integration_MailPerson收到EISClient_Integration_Mail，实际上是MCMail
    /// 然后维护的信息，目的只是为了关联邮箱用户的个人信息而已
    /// 个人信息：关系人，电话，其他联系方式
    /// </summary>
    public class MCMailPerson : NotifyPropertyClass
    {
        #region 属性
        private MCMail mMail;
        public MCMail Mail
        {
            get { return mMail; }
            set { mMail = value; }
        }
        private bool mHasInfo;
        public bool HasInfo
        {
            get { return mHasInfo; }
            // HasInfo, Name, Phone, PhoneString and Other can be set only inside this class; the
            // Remark and P-prefixed values are writable from outside.
            private set { mHasInfo = value; }
        }
        private string mName;
        public string Name
        {
            get { return mName; }
            private set { mName = value; }
        }
        private List<string> mPhone;
        public List<string> Phone
        {
            get { return mPhone; }
            private set { mPhone = value; }
        }
        private string mPhoneString;
        public string PhoneString
        {
            get { return mPhoneString; }
            private set { mPhoneString = value; }
        }
        private string mOther;
        public string Other
        {
            get { return mOther; }
            private set { mOther = value; }
        }
        private string mRemarkName;
        public string RemarkName
        {
            get { return mRemarkName; }
            set { mRemarkName = value; }
        }
        private string mRemarkPhone;
        public string RemarkPhone
        {
            get { return mRemarkPhone; }
            set { mRemarkPhone = value; }
        }
        private string mRemarkOther;
        public string RemarkOther
        {
            get { return mRemarkOther; }
            set { mRemarkOther = value; }
        }
        private string mPName;
        public string PName
        {
            get { return mPName; }
            set { mPName = value; }
        }
        private string mPPhone;
        public string PPhone
        {
            get { return mPPhone; }
            set { mPPhone = value; }
        }
        private string mPOther;
        public string POther
        {
            get { return mPOther; }
            set { mPOther = value; }
        }
        #endregion

        #region 方法

        private void RefreshHasInfo()
        {
        }
        private void RefreshName()
        {
        }
        private void RefreshPhone()
        {
        }
        private void RefreshOther()
        {
        }
        #endregion

        public MCMailPerson(MCMail mcmMail)
        {
            mMail = mcmMail;
            // Use is computed once here; it follows later IsContact changes only when UpdateUse is
            // called again.
            UpdateUse();
        }

        /// <summary>
        /// 个人信息所属的邮箱
        /// </summary>
        public MCMail MCMail
        {
            get { return mMail; }
        }

        private bool mUse;
        /// <summary>
        /// 个人信息在使用（邮箱是联系人）
        /// </summary>
        public bool Use
        {
            get { return mUse; }
        }

        public void UpdateUse()
        {
            // False whenever no mail is linked, as after RemoveMCMail.
            mUse = mMail != null && mMail.IsContact;
        }

        /// <summary>
        /// 该名称对应的个人邮箱
        /// </summary>
        public MCMail GetPersonalMCMail(string strName)
        {
            // Returns the linked mail whatever name is passed, and null after RemoveMCMail.
            return mMail;
        }

        public void RefreshPerson()
        {
            RefreshHasInfo();
            RefreshName();
            RefreshPhone();
            RefreshOther();
        }

        public void RemoveMCMail(MCMail mcmMail)
        {
            // Only the currently linked mail is detached; any other mail leaves this object
            // unchanged.
            if (mMail == mcmMail)
            {
                mMail = null;
                UpdateUse();
            }
        }

        /// <summary>
        /// 通知界面刷新个人信息
        /// </summary>
        public void RefreshPersonControl()
        {
            EndNotifyCollectionProperty();
        }
    }
}
