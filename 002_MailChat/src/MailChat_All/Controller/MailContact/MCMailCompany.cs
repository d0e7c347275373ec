/*
 * Keeps the company details shown for one MCMail in four layers: values derived from the mail
 * (Name, Company, Department, Title, Phone), remark values, EIS values set from outside, and the
 * C-prefixed values the refresh writes for display. RefreshDisplayCompany recomputes the derived
 * and C values in one pass. Each step raises a property change only when MCTools.StringEqual finds
 * the new value different, so repeated refreshes stay quiet. A non-empty EISCompany wins over the
 * mail's domain for the company, and EISAddress is copied into CAddress. The class also holds a
 * list of contact addresses belonging to this company.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;


namespace MailChatControl
{
    public class MCMailCompany : NotifyPropertyClass
    {
        public MCMail Mail
        {
            get { return this.mMail; }
            set { this.mMail = value; }
        }
        /// <summary>
        /// The mail everything here is derived from; RemoveMCMail can set it to null.
        /// </summary>
        private MCMail mMail = null;

        public string Name
        {
            get { return this.mName; }
            // Private setters: Name and the other derived fields change only through the Refresh
            // methods.
            private set { this.mName = value; }
        }
        private string mName = null;

        public string Company
        {
            get { return this.mCompany; }
            private set { this.mCompany = value; }
        }
        private string mCompany = null;

        public string Department
        {
            get { return this.mDepartment; }
            private set { this.mDepartment = value; }
        }
        private string mDepartment = null;

        public string SpecificDepartment
        {
            get { return this.mSpecificDepartment; }
            private set { this.mSpecificDepartment = value; }
        }
        private string mSpecificDepartment = null;

        public string Title
        {
            get { return this.mTitle; }
            private set { this.mTitle = value; }
        }
        private string mTitle = null;

        public List<string> Phone
        {
            get { return this.mPhone; }
            private set { this.mPhone = value; }
        }
        private List<string> mPhone = null;

        public string PhoneString
        {
            get { return this.mPhoneString; }
            private set { this.mPhoneString = value; }
        }
        private string mPhoneString = null;

        public string Address
        {
            get { return this.mAddress; }
            private set { this.mAddress = value; }
        }
        private string mAddress = null;

        public string RemarkName
        {
            get { return this.mRemarkName; }
            set { this.mRemarkName = value; }
        }
        private string mRemarkName = null;

        public string RemarkCompany
        {
            get { return this.mRemarkCompany; }
            set { this.mRemarkCompany = value; }
        }
        private string mRemarkCompany = null;

        public string RemarkDepartment
        {
            get { return this.mRemarkDepartment; }
            set { this.mRemarkDepartment = value; }
        }
        private string mRemarkDepartment = null;

        public string RemarkTitle
        {
            get { return this.mRemarkTitle; }
            set { this.mRemarkTitle = value; }
        }
        private string mRemarkTitle = null;

        public string RemarkPhone
        {
            get { return this.mRemarkPhone; }
            set { this.mRemarkPhone = value; }
        }
        private string mRemarkPhone = null;

        public string RemarkAddress
        {
            get { return this.mRemarkAddress; }
            set { this.mRemarkAddress = value; }
        }
        private string mRemarkAddress = null;

        public string EISName
        {
            get { return this.mEISName; }
            set { this.mEISName = value; }
        }
        private string mEISName = null;

        public string EISCompany
        {
            get { return this.mEISCompany; }
            set { this.mEISCompany = value; }
        }
        private string mEISCompany = null;

        public List<string> EISAllDepartment
        {
            get { return this.mEISAllDepartment; }
            set { this.mEISAllDepartment = value; }
        }
        private List<string> mEISAllDepartment = null;

        public string EISDepartment
        {
            get { return this.mEISDepartment; }
            set { this.mEISDepartment = value; }
        }
        private string mEISDepartment = null;

        public string EISTitle
        {
            get { return this.mEISTitle; }
            set { this.mEISTitle = value; }
        }
        private string mEISTitle = null;

        public string EISPhone
        {
            get { return this.mEISPhone; }
            set { this.mEISPhone = value; }
        }
        private string mEISPhone = null;

        public string EISAddress
        {
            get { return this.mEISAddress; }
            set { this.mEISAddress = value; }
        }
        private string mEISAddress = null;

        public int EISSortId
        {
            get { return this.mEISSortId; }
            set { this.mEISSortId = value; }
        }
        /// <summary>
        /// Contacts copy these values into SortId and IsTop, so an unset record gives them 1 and 0.
        /// </summary>
        private int mEISSortId = 1;

        public int EISIsTop
        {
            get { return this.mEISIsTop; }
            set { this.mEISIsTop = value; }
        }
        private int mEISIsTop = 0;

        public string CName
        {
            get { return this.mCName; }
            set { this.mCName = value; }
        }
        private string mCName = null;

        public string CCompany
        {
            get { return this.mCCompany; }
            set { this.mCCompany = value; }
        }
        private string mCCompany = null;

        public string CDepartment
        {
            get { return this.mCDepartment; }
            set { this.mCDepartment = value; }
        }
        private string mCDepartment = null;

        public string CTitle
        {
            get { return this.mCTitle; }
            set { this.mCTitle = value; }
        }
        private string mCTitle = null;

        public string CPhone
        {
            get { return this.mCPhone; }
            set { this.mCPhone = value; }
        }
        private string mCPhone = null;

        public string CAddress
        {
            get { return this.mCAddress; }
            set { this.mCAddress = value; }
        }
        private string mCAddress = null;



        /// <summary>
        /// The steps read the mail and the EIS fields, not each other's results, so their order
        /// does not matter. RefreshDepartment and RefreshTitle dereference Mail.MailHead, so Mail
        /// must be non-null whenever this runs.
        /// </summary>
        public void RefreshDisplayCompany()
        {
            this.RefreshName();
            this.RefreshCompany();
            this.RefreshDepartment();
            this.RefreshTitle();
            this.RefreshPhone();
            this.RefreshAddress();
        }



        private void RefreshName()
        {
            string strName = MCMailParse.GetMailName(this.mMail);
            if (MCTools.StringEqual(this.mName, strName) == false)
            {
                this.mName = strName;
                this.OnPropertyChanged("Name");
            }
        }

        private void RefreshCompany()
        {
            // An EIS company takes priority, and Company and CCompany both become it. Company is
            // assigned through its setter, which raises nothing, so only CCompany is announced in
            // this branch. Example: EISCompany 'Acme' gives Company 'Acme' and CCompany 'Acme'.
            if (string.IsNullOrEmpty(this.mEISCompany) == false)
            {
                this.Company = this.mEISCompany;
                if (MCTools.StringEqual(this.mCCompany, this.Company) == false)
                {
                    this.mCCompany = this.Company;
                    this.OnPropertyChanged("CCompany");
                }
                return;
            }

            // Otherwise the company is the domain that MCMailParse.GetDomain takes from the POP3
            // account address, or null when the mail or its account is absent. Company and
            // CCompany both follow it.
            string strCompany = null;
            if (this.mMail != null && this.mMail.Pop3Account != null)
            {
                strCompany = MCMailParse.GetDomain(this.mMail.Pop3Account.Address);
            }

            if (MCTools.StringEqual(this.mCompany, strCompany) == false)
            {
                this.mCompany = strCompany;
                this.OnPropertyChanged("Company");
            }

            if (MCTools.StringEqual(this.mCCompany, strCompany) == false)
            {
                this.mCCompany = strCompany;
                this.OnPropertyChanged("CCompany");
            }
        }

        private void RefreshDepartment()
        {
            // The head's department name, after processDepartmentName, feeds Department only;
            // CDepartment follows SpecificDepartment instead.
            string strDepartment = this.processDepartmentName(this.mMail.MailHead.DepartmentName);
            if (MCTools.StringEqual(this.mDepartment, strDepartment) == false)
            {
                this.mDepartment = strDepartment;
                this.OnPropertyChanged("Department");
            }
            
            string strSpDep = this.mMail.MailHead.SpecificDepartment;
            if (string.IsNullOrEmpty(strSpDep) == false)
            {
                // Hyphens become spaces, so 'Sales-East' becomes 'Sales East'; a null or empty
                // value is kept as it is.
                strSpDep = strSpDep.Replace("-", " ");
            }
            if (MCTools.StringEqual(this.mSpecificDepartment, strSpDep) == false)
            {
                this.mSpecificDepartment = strSpDep;
                this.OnPropertyChanged("SpecificDepartment");
            }

            if (MCTools.StringEqual(this.mCDepartment, strSpDep) == false)
            {
                this.mCDepartment = strSpDep;
                this.OnPropertyChanged("CDepartment");
            }
        }

        /// <summary>
        /// Passes the name through MCTools.ChatString, then cuts the three-character suffix 事业部
        /// when the name ends with it (ordinal match). So 'X事业部' becomes 'X', and a name that is
        /// only the suffix becomes empty.
        /// </summary>
        private string processDepartmentName(string strDepName)
        {
            strDepName = MCTools.ChatString(strDepName);
            if (string.IsNullOrEmpty(strDepName) == false)
            {
                if (strDepName.EndsWith("事业部", StringComparison.Ordinal))
                {
                    strDepName = strDepName.Remove(strDepName.Length - 3, 3);
                }
            }
            return strDepName;
        }

        private void RefreshTitle()
        {
            // Title and CTitle always receive the same value, from MCMailParse.GetPostion on the
            // mail head.
            string strTitle = MCMailParse.GetPostion(this.Mail.MailHead);
            if (MCTools.StringEqual(this.mTitle, strTitle) == false)
            {
                this.mTitle = strTitle;
                this.OnPropertyChanged("Title");
            }

            if (MCTools.StringEqual(this.mCTitle, strTitle) == false)
            {
                this.mCTitle = strTitle;
                this.OnPropertyChanged("CTitle");
            }
        }

        private void RefreshPhone()
        {
            // Phone is replaced without a change notification; only PhoneString and CPhone are
            // announced.
            this.Phone = MCMailParse.GetCompanyPhone(this.mMail);
            
            string strTelephone = null;
            if (this.Phone != null)
            {
                // Joins the entries with single spaces; while the text so far is null or empty,
                // the next entry becomes the start. So ['1','2'] gives '1 2', ['', '5'] gives '5',
                // and a null or empty list gives null.
                for (int i = 0; i < this.Phone.Count; i++)
                {
                    if (string.IsNullOrEmpty(strTelephone) == true)
                    {
                        strTelephone = this.Phone[i];
                    }
                    else
                    {
                        strTelephone = strTelephone + " " + this.Phone[i];
                    }
                } 
            }

            if (MCTools.StringEqual(this.mPhoneString, strTelephone, true) == false)
            {
                this.mPhoneString = strTelephone;
                this.OnPropertyChanged("PhoneString");
            }

            if (MCTools.StringEqual(this.mCPhone, strTelephone, true) == false)
            {
                this.mCPhone = strTelephone;
                this.OnPropertyChanged("CPhone");
            }
        }

        private void RefreshAddress()
        {
            // CAddress simply mirrors EISAddress; no address is derived from the mail.
            if (MCTools.StringEqual(this.mCAddress, this.mEISAddress) == false)
            {
                this.mCAddress = this.mEISAddress;
                this.OnPropertyChanged("CAddress");
            }
        }



        /// <summary>
        /// Computes every display field at once, so the mail passed in must be non-null and have a
        /// MailHead.
        /// </summary>
        public MCMailCompany(MCMail mcmMail)
        {
            this.mMail = mcmMail;
            this.RefreshDisplayCompany();
        }

        /// <summary>
        /// Addresses of mails within this company that are contacts. AddContact ignores duplicates,
        /// and RemoveContact announces only an actual removal; the change is raised for the same
        /// list instance.
        /// </summary>
        private List<string> mContacts = new List<string>();
        /// <summary>
        /// 本公司里是联系人的邮箱
        /// </summary>
        public List<string> Contacts
        {
            get { return mContacts; }
        }

        public void AddContact(string strMail)
        {
            if (!mContacts.Contains(strMail))
            {
                mContacts.Add(strMail);
                this.OnPropertyChanged("Contacts");
            }
        }

        public void RemoveContact(string strMail)
        {
            if (mContacts.Remove(strMail))
            {
                this.OnPropertyChanged("Contacts");
            }
        }

        /// <summary>
        /// Drops the mail's address and, if this record belongs to that mail, detaches it. After
        /// that, RefreshCompanyVisibility skips refreshing, whereas RefreshDisplayCompany would
        /// dereference the null Mail.
        /// </summary>
        public void RemoveMCMail(MCMail mcmMail)
        {
            RemoveContact(mcmMail.Mail);
            if (this.mMail == mcmMail)
            {
                this.mMail = null;
            }
        }

        /// <summary>
        /// 重新计算显示的公司信息
        /// </summary>
        public void RefreshCompanyVisibility()
        {
            // Skips the refresh once RemoveMCMail has detached the mail.
            if (this.mMail != null)
            {
                this.RefreshDisplayCompany();
            }
        }
    }
}
