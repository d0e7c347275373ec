/*
 * Models one mail address as an MCMail: display name, pinyin search keys, domain, contact and
 * importance flags, per-device online states and an icon. A process-wide AllMail dictionary caches
 * one instance per address string. The static factories look an address up in AllMail and reserve
 * a missing key with TryAdd of a blank placeholder. They then fill a real instance from the SQLite
 * Mail table, a JSON object or the bare address and store it over the placeholder. The Changed
 * flag gates the write-back wrappers RefreshDatabase, RefreshContact and RefreshMCMail, which
 * queue work on ElectronicID.GetDataThreadBG that writes the Mail table and rebinds the
 * MCMailControl instances listed in ElectronicID.MailControlList. Several setters chain into
 * Refresh helpers, so the order in which Mail, Name, Company and Changed are assigned decides what
 * gets derived.
 */
using Aliyun.OSS;
using Aliyun.OSS.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Linq;
using System.Windows;
using System.Data;
using Tools;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Threading;
using System.Data.SQLite;

namespace MailChatControl
{
    /// <summary>
    /// Only UsingState, IsCheck, Tag and IsSelected pass through the inherited RefreshProperty;
    /// every other setter writes its field directly, at most also running a Refresh helper.
    /// </summary>
    public class MCMail : NotifyPropertyClass  //邮箱数据结构
    {
        private string mMail;
        public string Mail//邮箱地址
        {
            get { return mMail; }
            set
            {
                // A non-null address recomputes Domain and EmailPrefix through RefreshDomain;
                // assigning null keeps the previous Domain and EmailPrefix.
                mMail = value;
                if (value != null) this.RefreshDomain();
            }
        }

        private string mGroupID;
        public string GroupID
        {
            get { return mGroupID; }
            set { mGroupID = value; }
        }

        private string mName;
        public string Name//姓名
        {
            get { return mName; }
            set
            {
                // Every assignment runs RefreshName, which while Changed is set may write Name or
                // Mail back and so re-enter this setter, then rebuilds both pinyin lists; a null
                // or empty name leaves the old lists in place.
                mName = value;
                this.RefreshName();
                this.RefreshNamePinYin();
                this.RefreshFirstPinYin();
            }
        }

        private string mLabel;
        public string Label
        {
            get { return mLabel; }
            set
            {
                mLabel = value;
            }
        }

        private MCMailCompany mCompany;
        public MCMailCompany Company
        {
            get { return mCompany; }
            set
            {
                // Recomputes DisplayCompany from the new company, OpenCompany, Changed and whether
                // the address has an EEID.
                mCompany = value;
                this.RefreshDisplayCompany();
            }
        }

        /// <summary>
        /// Starts non-null, so MailHead can be read without a null check unless a caller assigns
        /// null.
        /// </summary>
        private MCMailHead mMailHead = new MCMailHead();
        /// <summary>
        /// 通讯录抬头（部门、职位）
        /// </summary>
        public MCMailHead MailHead
        {
            get { return mMailHead; }
            set { mMailHead = value; }
        }

        /// <summary>
        /// 邮箱地址（无效地址时为 null）
        /// </summary>
        public MimeKit.MailboxAddress Pop3Account
        {
            get
            {
                MimeKit.MailboxAddress mbaAddress;
                // Parsed again on every read: a null address is parsed as an empty string, and any
                // text MimeKit rejects returns null rather than throwing.
                return MimeKit.MailboxAddress.TryParse(mMail ?? "", out mbaAddress) ? mbaAddress : null;
            }
        }

        private MCMailPerson mPerson;
        public MCMailPerson Person
        {
            get { return mPerson; }
        }

        private bool mUse;
        public bool Use
        {
            get { return mUse; }
            set { mUse = value; }
        }

        private long mEisTs;
        public long EisTs
        {
            get { return mEisTs; }
            set { mEisTs = value; }
        }

        private bool mNoDisturb;
        public bool NoDisturb
        {
            get { return mNoDisturb; }
            set
            {
                // XOR of two bools is true only when they differ, so the field is written only on
                // a real change; the same test guards IsOnline and UsingState.
                if (mNoDisturb ^ value)
                {
                    mNoDisturb = value;
                }
            }
        }

        /// <summary>
        /// Backs IsOnline only; the PCOnline property reads the separate field mIsPCOnline, and
        /// that is the one RefreshOnlineState consults.
        /// </summary>
        private bool mPCOnline;//电脑在线:可接收系统通知
        public bool IsOnline
        {
            get { return mPCOnline; }
            set
            {
                if (mPCOnline ^ value)
                {
                    mPCOnline = value;
                }
            }
        }

        private bool mIsPCOnline;
        public bool PCOnline
        {
            get { return mIsPCOnline; }
            set { mIsPCOnline = value; }
        }

        /// <summary>
        /// Backs both UsingState and PhoneOnline, so writing either changes the other; only the
        /// UsingState path calls RefreshProperty.
        /// </summary>
        private bool mPhoneOnline;
        public bool UsingState//是否正在使用
        {
            get { return mPhoneOnline; }
            set
            {
                if (mPhoneOnline ^ value) this.RefreshProperty("UsingState", ref this.mPhoneOnline, value);
        }
        }

        public bool PhoneOnline
        {
            get { return mPhoneOnline; }
            set { mPhoneOnline = value; }
        }

        private MCMailOnlineState mOnlineState;//状态
        public MCMailOnlineState OnlineState
        {
            get { return mOnlineState; }
            set
            {
                // On a change RefreshOnlineState assigns this property again from PhoneOnline and
                // PCOnline, and the recursion stops once the value matches. With PhoneOnline
                // false, PCOnline true and a current value of PhoneOnline, assigning UnOnline
                // stores PCOnline.
                if (this.mOnlineState != value)
                {
                    this.mOnlineState = value;
                    this.RefreshOnlineState();
                }
            }
        }

        private MCClientState mWinOnlineState;
        /// <summary>
        /// A change to any of the four per-platform client states also runs RefreshOnlineState,
        /// whose result depends only on PhoneOnline and PCOnline.
        /// </summary>
        public MCClientState WinOnlineState   //Win在线状态
        {
            get { return mWinOnlineState; }
            set
            {
                if (this.mWinOnlineState != value)
                {
                    this.mWinOnlineState = value;
                    this.RefreshOnlineState();
                }
            }
        }

        private MCClientState mMacOnlineState;
        public MCClientState MacOnlineState   //Mac在线状态
        {
            get { return mMacOnlineState; }
            set
            {
                if (this.mMacOnlineState != value)
                {
                    this.mMacOnlineState = value;
                    this.RefreshOnlineState();
                }
            }
        }

        private MCClientState mAndroidOnlineState;
        public MCClientState AndroidOnlineState   //Android在线状态
        {
            get { return mAndroidOnlineState; }
            set
            {
                if (this.mAndroidOnlineState != value)
                {
                    this.mAndroidOnlineState = value;
                    this.RefreshOnlineState();
                }
            }
        }

        private MCClientState mIosOnlineState;
        public MCClientState IosOnlineState
        {
            get { return mIosOnlineState; }
            set
            {
                if (this.mIosOnlineState != value)
                {
                    this.mIosOnlineState = value;
                    this.RefreshOnlineState();
                }
            }
        }


        private bool mDisplayCompany;
        public bool DisplayCompany
        {
            get { return mDisplayCompany; }
            set { mDisplayCompany = value; }
        }

        private bool mOpenCompany;
        public bool OpenCompany
        {
            get { return mOpenCompany; }
            set { mOpenCompany = value; }
        }

        private MCIcon mIcon;
        public MCIcon Icon
        {
            // Built lazily: the first read while mIcon is null runs RefreshIcon, which picks the
            // icon type from Person and Company.
            get { if (mIcon == null) this.RefreshIcon(); return mIcon; }
            set
            {
                mIcon = value;
            }
        }

        private string mChecksum;
        public string Checksum
        {
            get { return mChecksum; }
            set { mChecksum = value; }
        }

        public void ChangedIcon(string strIconPath)
        {
            // Stamps EisTs with the current ElectronicID.EisTs value.
            this.EisTs = ElectronicID.EisTs;
        }

        /// <summary>
        /// Returns false when the file does not exist, when MCIcon.SetIconMD5 fails, or when the
        /// upload fails or throws OssException, which is logged; other exceptions propagate. strKey
        /// stays set once the hash is known, even if the upload then fails.
        /// </summary>
        private bool UploadIcon(string strImagePath, out string strKey)
        {
            strKey = null;
            if (!File.Exists(strImagePath)) return false;
            string icon = strImagePath;
            string folderIcon;
            string iconMd5;
            string tempIconFolder = AppConfig.UserProfile;
            // The local icon folder under AppConfig.UserProfile is created on demand before it is
            // passed to SetIconMD5.
            folderIcon = System.IO.Path.Combine(tempIconFolder, MCIcon.IconFolder);
            if (!System.IO.Directory.Exists(folderIcon))
            {
                System.IO.Directory.CreateDirectory(folderIcon);
            }

            if (!MCIcon.SetIconMD5(icon, folderIcon, out iconMd5))
            {
                return false;
            }

            // Lowercasing makes the object key independent of the hash string's casing: a hash of
            // AB12 gives the key ab12_Temp.png.
            iconMd5 = iconMd5.ToLower(); //小写
            strKey = string.Format("{0}_Temp.png", iconMd5);

            //上传的文件信息MD5,用于判断是否需要更新
            try
            {
                string remotePath;

                // The remote object path is the icon folder name, a slash and the key, uploaded to
                // bucket AppConfig.BucketName1; a successful upload also rebuilds the icon through
                // RefreshIcon.
                remotePath = string.Format("{0}/{1}", MCIcon.IconFolder, strKey);
                if (MCIcon.PutObjectByFile(AppConfig.BucketName1, remotePath, icon, null))
                {
                    RefreshIcon();
                    return true;
                }
                return false;
            }
            catch (OssException ex)
            {
                Log.Info("OSSExcetpion---UploadImageFile:\n" + ex.ToString());
            }

            return false;
        }


        private string mEmailName;
        public string EmailName
        {
            get { return mEmailName; }
            set { mEmailName = value; }
        }

        private string mOAName;
        public string OAName
        {
            get { return mOAName; }
            set { mOAName = value; }
        }

        private string mPassword;
        public string Password
        {
            get { return mPassword; }
            set { mPassword = value; }
        }

        private bool mStatus;
        public bool Status
        {
            get { return mStatus; }
            set { mStatus = value; }
        }

        private MCLoginType mLoginType;
        public MCLoginType LoginType
        {
            get { return mLoginType; }
            set { mLoginType = value; }
        }

        private List<string> mNamePinYin;
        public List<string> NamePinYin
        {
            get { return mNamePinYin; }
            set { mNamePinYin = value; }
        }

        private List<string> mFirstPinYin;
        public List<string> FirstPinYin
        {
            get { return mFirstPinYin; }
            set { mFirstPinYin = value; }
        }

        private bool mChanged;
        public bool Changed
        {
            get { return mChanged; }
            set { mChanged = value; }
        }

        private bool mChangedContact;
        public bool ChangedContact
        {
            get { return mChangedContact; }
            set { mChangedContact = value; }
        }

        private string mEmailPrefix;
        public string EmailPrefix
        {
            get { return mEmailPrefix; }
            set { mEmailPrefix = value; }
        }

        private string mDomain;
        public string Domain
        {
            get { return mDomain; }
            set { mDomain = value; }
        }
        public bool IsQQ
        {
            // Exact, case-sensitive comparison of Domain; IsWY likewise accepts only the six
            // literal domains listed.
            get { return mDomain == "qq.com"; }
        }
        public bool IsWY
        {
            get { return mDomain == "163.com" || mDomain == "126.com" || mDomain == "yeah.net" || mDomain == "vip.163.com" || mDomain == "vip.126.com" || mDomain == "vip.yeah.net"; }
        }
        private bool mIsContact;
        public bool IsContact
        {
            get { return mIsContact; }
            // Compound OR: a differing value sets Changed and an equal one leaves it as it was, so
            // this setter never clears Changed. IsImportant follows the same rule.
            set { this.Changed |= mIsContact != value; mIsContact = value; }
        }

        private bool mIsImportant;
        public bool IsImportant
        {
            get { return mIsImportant; }
            set { this.Changed |= mIsImportant != value; mIsImportant = value; }
        }

        private bool mIsCommon;
        public bool IsCommon
        {
            get { return mIsCommon; }
            set { mIsCommon = value; }
        }
        public bool IsFeedBack
        {
            get { return this.GetIsFeedBack(); }
        }
        public bool IsOneself
        {
            // Exact string comparison with ElectronicID.EID, whereas IsMyMail ignores case.
            get { return this.mMail == ElectronicID.EID; }
        }
        private bool mIsPersonal;
        public bool IsPersonal
        {
            get { return mIsPersonal; }
            set { mIsPersonal = value; }
        }

        /// <summary>
        /// Shared list of domains read by RefreshIsPersonal; while it is null every IsPersonal
        /// computation yields false.
        /// </summary>
        private static string[] mPersonalDomain;

        private long mLastRefreshMCMail;

        void RefreshDomain()
        {
            // Callers must ensure Mail is non-null. StringHelper.GetDomain returns the domain and
            // writes the part before it into mEmailPrefix. An address without '@' gets an empty
            // Domain and keeps its old EmailPrefix.
            if (this.Mail.Contains("@"))
            {
                this.Domain = StringHelper.GetDomain(this.Mail, out mEmailPrefix);
            }
            else
            {
                this.Domain = "";
            }
        }

        void RefreshIsPersonal()
            {
            if (mDomain == null || mPersonalDomain == null)
            {
                this.IsPersonal = false;
            }
            else
            {
                string domain = mDomain;
                // The comparer's lambda tests each list entry against the captured domain in
                // lowercase, so an entry differing only in case still counts as a match.
                this.IsPersonal = mPersonalDomain.Contains(domain, new LambdaEqualityComparer<string>(e => e.ToLower() == domain.ToLower()));
            }

        }

        /// <summary>
        /// Does nothing unless Changed is set. With an address but no name, the address becomes the
        /// name; with no address, one is resolved from Person, else from GroupID. Each assignment
        /// here re-enters a setter, so setting Name can run this method again.
        /// </summary>
        public void RefreshName()
        {
            if (this.Changed)
            {
                if (!string.IsNullOrEmpty(this.Mail))
                {
                    if (string.IsNullOrEmpty(this.Name))
                    {
                        this.Name = this.Mail;
                    }
                }
                else
                {
                    if (this.Person != null)
                    {
                        if (!string.IsNullOrEmpty(this.Name))
                        {
                            // The address is taken from the MCMail that Person.GetPersonalMCMail
                            // returns for the current name.
                            this.Mail = this.Person.GetPersonalMCMail(this.Name).Mail;
                        }
                        else
                        {
                            // Assigning Name here re-enters RefreshName while Mail is still empty,
                            // and that nested call resolves Mail through GetPersonalMCMail for
                            // this name.
                            this.Name = this.Person.MCMail.Mail;
                            this.Mail = this.Person.GetPersonalMCMail(this.Name).Mail;

                        }
                    }
                    else if (!string.IsNullOrEmpty(this.GroupID))
                    {
                        // Mail is filled from GroupID before Name, so the RefreshName nested in
                        // the Name setter sees both values non-empty and returns without further
                        // changes.
                        this.Changed = false;
                        this.Mail = this.GroupID;
                        this.Changed = true;
                        this.Name = this.GroupID;
                    }
                }

            }
        }

        /// <summary>
        /// NamePinYin is produced by StringHelper.GetJianPinMCMail from the pinyin of Name, while
        /// FirstPinYin below holds the GetPinyin result directly; both keep their old value when
        /// Name is null or empty.
        /// </summary>
        private void RefreshNamePinYin()
        {
            if (!string.IsNullOrEmpty(this.Name))
            {
                this.NamePinYin = StringHelper.GetJianPinMCMail(StringHelper.GetPinyin(this.Name));
            }
        }

        private void RefreshFirstPinYin()
        {
            if (!string.IsNullOrEmpty(this.Name))
            {
                this.FirstPinYin = StringHelper.GetPinyin(Name);
            }
        }

        private void RefreshIcon()
        {
            // Rebuilds when Changed is set or no icon exists yet. The type is Mail when a Person
            // exists and is in use, otherwise Company when a company is attached, otherwise
            // Contact; all three are keyed by the address.
            if (this.Changed || mIcon == null)
            {
                if (this.Person != null && this.Person.Use)
                {

                    this.Icon = new MCIcon(MCIconType.Mail, this.Mail);//person

                }
                else
                {
                    if (this.Company != null)
                    {
                        this.Icon = new MCIcon(MCIconType.Company, this.Mail);//company
                    }
                    else
                    {
                        this.Icon = new MCIcon(MCIconType.Contact, this.Mail);//contact
                    }
                }
                // Checksum mirrors the new icon's checksum and becomes an empty string only if no
                // icon was produced.
                if (this.Icon != null)
                {
                    this.Checksum = this.Icon.Checksum;
                }
                else
                {
                    this.Checksum = "";
                }
            }
        }

        /// <summary>
        /// Doubles each single quote so the value fits inside a quoted SQL literal: it's becomes
        /// it''s, and null stays null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Runs only when ChangedContact is set. If AllMail holds an instance for this address,
        /// that instance receives IsContact and its own IsImportant is written. Otherwise, unless
        /// the address has an EEID, this object's flags are written. Either way the Contact row is
        /// replaced or deleted, and the person and company are updated.
        /// </summary>
        private void RefershContact()
        {
            if (this.ChangedContact)
            {
                MCMail mailContact = MCMail.AllMail.GetValueOrDefault(this.Mail);
                if (mailContact != null)
                {
                    if (this.ChangedContact)
                    {
                        mailContact.IsContact = this.IsContact;
                        if (this.IsContact)
                        {
                            // REPLACE INTO inserts the row or, when it conflicts with an existing
                            // key, replaces it. The flag is written as DBHelper.SOME_BOOLEAN,
                            // indexed 1 for true and 0 for false.
                            string strSQL = string.Format("REPLACE INTO Contact (Mail,IsImport) VALUES('{0}',{1})", EscapeSql(this.Mail), DBHelper.SOME_BOOLEAN[(mailContact.IsImportant ? 1 : 0)]);
                            DBHelper.ExecuteSqlServerQueued(strSQL);
                            if (mailContact.Person != null)
                            {
                                mailContact.Person.UpdateUse();
                            }
                            if (mailContact.Company != null)
                            {
                                mailContact.Company.AddContact(mailContact.Mail);
                            }
                        }
                        else
                        {
                            // Removing the contact deletes its Contact row, makes the person
                            // recompute Use through UpdateUse and calls Company.RemoveContact with
                            // the address.
                            string strSQL = string.Format("delete from Contact where Mail='{0}'", EscapeSql(this.Mail));
                            DBHelper.ExecuteSqlServerQueued(strSQL);
                            if (mailContact.Person != null)
                            {
                                mailContact.Person.UpdateUse();
                            }
                            if (mailContact.Company != null)
                            {
                                mailContact.Company.RemoveContact(mailContact.Mail);
                            }
                        }

                    }
                }
                else
                {
                    if (ElectronicID.HaveEEID(this.Mail))
                    {
                        // Assigning IsContact its own value leaves Changed untouched, since the
                        // setter only ORs in a difference; addresses with an EEID therefore get no
                        // Contact-table write here.
                        this.IsContact = this.IsContact;
                    }
                    else
                    {
                        if (this.IsContact)
                        {
                            string strSQL = string.Format("REPLACE INTO Contact (Mail,IsImport) VALUES('{0}',{1})", EscapeSql(this.Mail), DBHelper.SOME_BOOLEAN[(this.IsImportant ? 1 : 0)]);
                            DBHelper.ExecuteSqlServerQueued(strSQL);
                            if (this.Person != null)
                            {
                                this.Person.UpdateUse();
                            }
                            if (this.Company != null)
                            {
                                this.Company.AddContact(this.Mail);
                            }
                        }
                        else
                        {
                            string strSQL = string.Format("delete from Contact where Mail='{0}'", EscapeSql(this.Mail));
                            DBHelper.ExecuteSqlServerQueued(strSQL);
                            if (this.Person != null)
                            {
                                this.Person.UpdateUse();
                            }
                            if (this.Company != null)
                            {
                                this.Company.RemoveContact(this.Mail);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// DisplayCompany is true only with a company attached, OpenCompany or Changed set, and no
        /// EEID for the address; any other combination yields false.
        /// </summary>
        private void RefreshDisplayCompany()
        {
            if (this.Company != null)
            {
                if (this.OpenCompany || this.Changed)
                {
                    this.DisplayCompany = ElectronicID.HaveEEID(this.Mail) ? false : true;
                }
                else
                {
                    this.DisplayCompany = false;
                }
            }
            else
            {
                this.DisplayCompany = false;
            }
        }

        private void RefreshOnlineState()
        {
            // Priority is phone, then PC, then offline; the per-platform client states are not
            // consulted.
            if (this.PhoneOnline)
            {
                this.OnlineState = MCMailOnlineState.PhoneOnline;
            }
            else
            {
                if (this.PCOnline)
                {
                    this.OnlineState = MCMailOnlineState.PCOnline;
                }
                else
                {
                    this.OnlineState = MCMailOnlineState.UnOnline;
                }
            }
        }

        public MCMail()
        {
            // These assignments run while Changed still holds its default false. The Name setter's
            // RefreshName therefore does nothing, and the IsContact and IsImportant setters leave
            // Changed false.
            this.Mail = null;
            this.Name = null;
            this.Use = false;
            this.OnlineState = MCMailOnlineState.UnOnline;
            this.PCOnline = false;
            this.PhoneOnline = false;
            this.WinOnlineState = MCClientState.APP_NON;
            this.MacOnlineState = MCClientState.APP_NON;
            this.AndroidOnlineState = MCClientState.APP_NON;
            this.IosOnlineState = MCClientState.APP_NON;
            this.Label = null;
            this.Company = null;
            this.mPerson = null;
            // Overrides the false that the Company assignment above derived through
            // RefreshDisplayCompany.
            this.DisplayCompany = true;
            this.Icon = null;
            this.Checksum = null;
            this.IsContact = false;
            this.IsImportant = false;
            this.IsCommon = false;
            this.NoDisturb = false;
            this.EmailName = null;
            this.OAName = null;
            this.Password = null;
            this.LoginType = MCLoginType.IMAP;
            this.Status = true;
            this.NamePinYin = null;
            this.FirstPinYin = null;
            // A new instance starts with Changed and ChangedContact set, so the first
            // RefreshDatabase or RefreshMCMail call queues a write.
            this.Changed = true;
            this.ChangedContact = true;
            this.EmailPrefix = "";
            this.Domain = "";
            this.IsPersonal = false;
        }

        /// <summary>
        /// Process-wide cache keyed by address string. Factories claim a missing key with TryAdd of
        /// a blank placeholder whose Mail is null, then overwrite it, so readers may briefly see
        /// that placeholder.
        /// </summary>
        private static SafeDictionary<string, MCMail> mAllMail = new SafeDictionary<string, MCMail>();
        public static SafeDictionary<string, MCMail> AllMail
        {
            get { return mAllMail; }
            set { mAllMail = value; }
        }

        public static void RefershAllMailDisplayCompany()
        {
            // Clears Changed on every cached entry before recomputing, so DisplayCompany then
            // depends only on Company, OpenCompany and the EEID. Later Refresh wrappers skip these
            // entries until something sets Changed again.
            foreach (var ma in MCMail.AllMail)
            {
                ma.Value.Changed = false;
                ma.Value.RefreshDisplayCompany();
            }
        }
        /// <summary>
        /// 检查没同步过的邮件
        /// </summary>
        /// <param name="domain"></param>
        /// <param name="listMails"></param>
        public static void CheckUnEisMails(string domain, List<string> listMails)
        {
            // An address is refreshed only if it is cached, has a Person and passes CheckIgnore;
            // an empty domain makes CheckIgnore skip the whole list.
            foreach (string str in listMails)
            {
                MCMail mc = MCMail.AllMail.GetValueOrDefault(str);
                if (mc == null) continue;
                if (mc.Person == null) continue;
                if (CheckIgnore(domain, mc.Mail)) continue;
                mc.Person.RefreshPerson();
            }
        }
        private static bool CheckIgnore(string domain, string email)
        {
            // Only the empty string counts as missing; a null domain or address is not ignored
            // here, and the marker comparisons are exact.
            if (domain == "")
            {
                return true;
            }
            if (email == "")
            {
                return true;
            }
            if (email == ElectronicID.eidMark)
            {
                return true;
            }
            if (email == ElectronicID.groupMark)
            {
                return true;
            }
            return false;
        }

        public static void DeleteContact(string strMail)
        {
            MCMail outMail;
            // Removal from AllMail comes first; an address that is not cached returns without
            // touching Person or Company.
            if (!MCMail.AllMail.TryRemove(strMail, out outMail))
            {
                return;
            }

            if (outMail.Person != null)
            {
                // The person drops this instance before UpdateUse recomputes its use state; the
                // company then drops it as well.
                outMail.Person.RemoveMCMail(outMail);
                outMail.Person.UpdateUse();
            }
            if (outMail.Company != null)
            {
                outMail.Company.RemoveMCMail(outMail);
            }
        }

        //通过邮箱列表创建用户
        public static void MCMailFromMails(List<string> listMails)
        {
            // Returns at once. The batch runs asynchronously through the delegate's BeginInvoke,
            // so the caller gets neither the list nor a completion signal.
            new Action(delegate { MCMail.MCMailFromMailsRun(listMails); }).BeginInvoke(null, null);
        }

        public static void MCMailFromMailsRun(List<string> listMails)
        {
            // ElectronicID.MCMailsFromMailsLock lets only one batch resolve at a time. Each
            // resulting instance with Changed set is then queued for ThreadRefreshMCMail on
            // GetDataThreadBG.
            lock(ElectronicID.MCMailsFromMailsLock)
            {
                List<MCMail> listCreatMails = MCMail.MCMailsFromMails(listMails);
                foreach (MCMail mcmMail in listCreatMails)
                {
                    if (mcmMail.Changed) ElectronicID.GetDataThreadBG.Invoke(() => ThreadRefreshMCMail(mcmMail));
                }
            }
         
        }

        public static List<MCMail> MCMailsFromMails(List<string> mails)
        {
            // Returns one MCMail per input address in input order, duplicates included. Cached
            // entries are reused. Missing ones are resolved under ElectronicID.DBLock from the
            // Mail table or else created by CreatMCMail, then get a person record unless they have
            // an EEID or are flagged Use.
            string strSQL ="";
            List<MCMail> mcmails = new List<MCMail>();
            foreach (var mail in mails)
            {
                MCMail mcmMail = MCMail.AllMail.GetValueOrDefault(mail);
                if (mcmMail == null)
                {
                    lock (ElectronicID.DBLock)
                    {
                        MCMail mcmMaildb = null;
                        // Only the call that wins TryAdd queries the database. When another thread
                        // added the key first, strSQL stays empty, and CreatMCMail below either
                        // returns that entry or, if its Mail is still null, replaces it.
                        if (MCMail.AllMail.TryAdd(mail, new MCMail()))
                        {
                            strSQL = strSQL + string.Format("SELECT * FROM Mail where Mail = '{0}';", EscapeSql(mail));
                        }
                        if (!string.IsNullOrEmpty(strSQL))
                        {
                            DataTable dtEmailAndPassword = DBHelper.ExecuteDataTable(strSQL);
                            if (dtEmailAndPassword.Rows.Count > 0)
                            {
                                mcmMaildb = MCMail.DataRowToMCMail(dtEmailAndPassword.Rows[0]);
                                // The row-built instance keeps Changed set from its constructor,
                                // so MCMailFromMailsRun queues it for ThreadRefreshMCMail.
                                MCMail.AllMail[mail] = mcmMaildb;
                            }
                        }
                        if (mcmMaildb == null)
                        {
                            mcmMaildb = MCMail.CreatMCMail(mail);
                        }
                        if (ElectronicID.HaveEEID(mcmMaildb.Mail))
                        {
                        }
                        else
                        {
                            // Only addresses without an EEID and not flagged Use get a person
                            // through ElectronicID.MailPersonCore, which also hands back the
                            // address prefix for the person's own MCMail.
                            if (!mcmMaildb.Use)
                            {
                                string strEMailPrefix;
                                MCMailPerson mcpPerson;
                                ElectronicID.MailPersonCore(mcmMaildb.Mail, out mcpPerson, out strEMailPrefix, mcmMaildb.IsContact);
                                if (mcpPerson != null)
                                {
                                    mcpPerson.MCMail.EmailPrefix = strEMailPrefix;
                                }
                            }
                        }
                        mcmails.Add(mcmMaildb);
                        // Reset so each address builds its own query.
                        strSQL = "";
                    }
                }
                else
                {
                    mcmails.Add(mcmMail);
                }
            }
                return mcmails;
        }

        public static MCMail MCPersonalContact(DataRow drContact)
        {
            // The Mail column is read with 'as string', so a non-string value such as a database
            // null yields a null key.
            string mail = drContact["Mail"] as string;
            MCMail mcmMail = MCMail.AllMail.GetValueOrDefault(mail);
            if (mcmMail == null)
            {
                // If another caller claimed the key first, whatever entry it stored is read back
                // instead.
                if (MCMail.AllMail.TryAdd(mail, new MCMail()))
                {
                    mcmMail = MCMail.CreateAndRefreshPersonalContact(drContact);
                    MCMail.AllMail[mail] = mcmMail;
                }
                else
                {
                    mcmMail = MCMail.AllMail.GetValueOrDefault(mail);
                }
            }
            // Unlike CreatContactMCMail, this also resolves a person through MailPersonCore
            // whenever the instance has none, cached or new.
            if (mcmMail.Person == null)
            {
                string strEMailPrefix;
                MCMailPerson mcpPerson;
                ElectronicID.MailPersonCore(mcmMail.Mail, out mcpPerson, out strEMailPrefix, mcmMail.IsContact);
                if (mcpPerson != null)
                {
                    mcpPerson.MCMail.EmailPrefix = strEMailPrefix;
                }
            }
            return mcmMail;
        }

        public static MCMail MCMailFromMail(string strMail)
        {
             // Single-address form of MCMailsFromMails, with the same cache check, TryAdd
             // reservation, Mail-table read, CreatMCMail fallback and person setup, all under
             // ElectronicID.DBLock.
             MCMail mcmMail = MCMail.AllMail.GetValueOrDefault(strMail);
            if (mcmMail == null)
            {
                lock (ElectronicID.DBLock)
                {
                    MCMail mcmMaildb = null;
                    if (MCMail.AllMail.TryAdd(strMail, new MCMail()))
                    {
                        string strSQL = string.Format("SELECT * FROM Mail where Mail = '{0}';", EscapeSql(strMail));
                        DataTable dtEmailAndPassword = DBHelper.ExecuteDataTable(strSQL);
                        if (dtEmailAndPassword.Rows.Count > 0)
                        {
                            mcmMaildb = MCMail.DataRowToMCMail(dtEmailAndPassword.Rows[0]);
                            MCMail.AllMail[strMail] = mcmMaildb;
                        }
                    }
                    if (mcmMaildb == null)
                    {
                        mcmMaildb = MCMail.CreatMCMail(strMail);
                    }
                    if (ElectronicID.HaveEEID(mcmMaildb.Mail))
                    {
                    }
                    else
                    {
                        if (!mcmMaildb.Use)
                        {
                            string strEMailPrefix;
                            MCMailPerson mcpPerson;
                            ElectronicID.MailPersonCore(mcmMaildb.Mail, out mcpPerson, out strEMailPrefix, mcmMaildb.IsContact);
                            if (mcpPerson!=null)
                            {
                                mcpPerson.MCMail.EmailPrefix = strEMailPrefix;
                            }

                        }
                    }
                    return mcmMaildb;
                }
            }
            return mcmMail;
        }


        public static MCMail CreatMCMail(string strMail, bool isRemove = false)
        {
            MCMail mcm;
            // A new instance is built when this call reserved the key or the stored entry still
            // has a null Mail; otherwise the stored entry is returned unchanged. For an uncached
            // address, both Mail and Name become that address.
            if (MCMail.AllMail.TryAdd(strMail, new MCMail()) || MCMail.AllMail[strMail].Mail == null)
            {
                mcm = new MCMail();
                mcm.Mail = strMail;
                mcm.Name = strMail;
                MCMail.AllMail[strMail] = mcm;
            }
            else
            {
                mcm = MCMail.AllMail[strMail];
            }
            return mcm;
        }

        public static MCMail CreatUserMCMail(JObject joMail)
        {
            // Expects a Mail property. A cached entry is returned as is, without applying the
            // JSON; a missing one goes through CreatePersonalContactMCMail.
            string strMail = joMail["Mail"].ToString();
            MCMail mcmMail = MCMail.AllMail.GetValueOrDefault(strMail);
            if (mcmMail == null)
            {
                mcmMail = MCMail.CreatePersonalContactMCMail(joMail);
            }
            return mcmMail;
        }

        public static MCMail CreatePersonalContactMCMail(JObject joMail)
        {
            MCMail mcmMail;
            // When the key is new, the JSON builds the instance; when it already exists, only its
            // Name is refreshed from the JSON through UpdateMCMail.
            if (MCMail.AllMail.TryAdd(joMail["Mail"].ToString(), new MCMail()))
            {
                mcmMail = MCMail.CreatMCMail(joMail);
                MCMail.AllMail[joMail["Mail"].ToString()] = mcmMail;
            }
            else
            {
                mcmMail = MCMail.AllMail[joMail["Mail"].ToString()];
                MCMail.UpdateMCMail(joMail);
            }
            return mcmMail;
        }

        public static void UpdateMCMail(JObject joMail)
        {
            // Only Name is applied, and only when present in the JSON; the target is looked up in
            // AllMail by the JSON's Mail value.
            if (joMail["Name"] != null)
            {
                MCMail mcmMail = MCMail.AllMail.GetValueOrDefault(joMail["Mail"].ToString());
                mcmMail.Name = joMail["Name"].ToString();
            }
        }

        public static MCMail CreatMCMail(JObject joMail)
        {
            // Builds an instance from JSON without touching AllMail. Name falls back to the
            // address, and NoDisturb is set only when present, through
            // StringHelper.JArrayToBoolean.
            MCMail mcmMail = new MCMail();
            mcmMail.Mail = joMail["Mail"].ToString();
            if (joMail["Name"] != null)
            {
                mcmMail.Name = joMail["Name"].ToString();
            }
            else
            {
                mcmMail.Name = mcmMail.Mail;
            }
            if (joMail["NoDisturb"] != null)
            {
                mcmMail.NoDisturb = StringHelper.JArrayToBoolean(joMail["NoDisturb"] as JArray);
            }
            return mcmMail;
        }

        public static MCMail CreatEISMCMail(JObject joMail)
        {
            MCMail mcmMail;
            if (MCMail.AllMail.TryAdd(joMail["Mail"].ToString(), new MCMail()))
            {
                mcmMail = new MCMail();
                // Changed is cleared while filling so the Name setter skips RefreshName, then set
                // again before the instance replaces the placeholder.
                mcmMail.Changed = false; 
                mcmMail.Mail = joMail["Mail"].ToString();
                if (joMail["Name"] != null)
                {
                    mcmMail.Name = joMail["Name"].ToString();
                }
                else
                {
                    mcmMail.Name = mcmMail.Mail;
                }
                if (joMail["NoDisturb"] != null)
                {
                    mcmMail.NoDisturb = StringHelper.JArrayToBoolean(joMail["NoDisturb"] as JArray);
                }
                mcmMail.Changed = true;
                MCMail.AllMail[mcmMail.Mail] = mcmMail;
            }
            else
            {
                mcmMail = MCMail.AllMail[joMail["Mail"].ToString()];
                // For a cached entry, a JSON name overwrites Name; without one, the name is reset
                // to the address only when no Person is attached.
                if (joMail["Name"] != null)
                {
                    mcmMail.Name = joMail["Name"].ToString();

                }
                else
                {
                    if (mcmMail.Person != null)
                    {
                        
                    }
                    else
                    {
                        mcmMail.Name = mcmMail.Mail;
                    }
                }
                if (joMail["NoDisturb"] != null)
                {
                    mcmMail.NoDisturb = StringHelper.JArrayToBoolean(joMail["NoDisturb"] as JArray);
                }
            }
            return mcmMail;
        }

        public static MCMail CreatContactMCMail(DataRow drContact)
        {
            string mail = drContact["Mail"] as string;
            // Same cache-or-create path as MCPersonalContact, but without resolving a person.
            MCMail mcmMail = MCMail.AllMail.GetValueOrDefault(mail);
            if (mcmMail == null)
            {
                if (MCMail.AllMail.TryAdd(mail, new MCMail()))
                {
                    mcmMail = MCMail.CreateAndRefreshPersonalContact(drContact);
                    MCMail.AllMail[mail] = mcmMail;
                }
                else
                {
                    mcmMail = MCMail.AllMail.GetValueOrDefault(mail);
                }
            }
            return mcmMail;
        }

        private static MCMail DataRowToMCMail(DataRow drMail)
        {
            // Initializer order matters: Mail is set before Name, and the constructor left Changed
            // set. A database-null Name, which ToString turns into an empty string, is therefore
            // replaced by the address through RefreshName. The result is not added to AllMail
            // here.
            MCMail mcmMail = new MCMail()
            {
                GroupID = drMail["GroupID"].ToString(),
                Mail = drMail["Mail"].ToString(),
                Name = drMail["Name"].ToString(),
                IsContact = DBHelper.GetBoolean(drMail,"IsContact"),
                IsImportant = DBHelper.GetBoolean(drMail, "IsImport"),
                IsCommon = DBHelper.GetBoolean(drMail, "IsCommon"),
                Use = DBHelper.GetBoolean(drMail, "IsUser"),
                NoDisturb = DBHelper.GetBoolean(drMail["NoDisturb"])
            };
            // The CreateTime column is optional; without it EisTs keeps its default of 0.
            if (drMail.Table.Columns.Contains("CreateTime"))
                mcmMail.EisTs = DBHelper.GetInt64(drMail["CreateTime"]);
            return mcmMail;
        }

        private static MCMail DataRowToMCMail(MCMail mcmMail, DataRow drMail)
        {
            // Changed is cleared first so the Name assignment skips RefreshName; the IsContact and
            // IsImportant setters can set it again when their values differ from the instance's
            // current ones.
            mcmMail.Changed = false;
            mcmMail.GroupID = drMail["GroupID"].ToString();
            mcmMail.Mail = drMail["Mail"].ToString();
            mcmMail.Name = drMail["Name"].ToString();
            mcmMail.IsContact = DBHelper.GetBoolean(drMail, "IsContact");
            mcmMail.IsImportant = DBHelper.GetBoolean(drMail, "IsImport");
            mcmMail.IsCommon = DBHelper.GetBoolean(drMail, "IsCommon");
            mcmMail.Use = DBHelper.GetBoolean(drMail, "IsUser");
            mcmMail.NoDisturb = DBHelper.GetBoolean(drMail["NoDisturb"]);

            // The remaining steps run through ElectronicID.dtcUserData.Invoke: Domain and
            // IsPersonal are derived, Changed is set, and EisTs comes from CreateTime when that
            // column exists.
            ElectronicID.dtcUserData.Invoke(new Action(delegate
            {
                mcmMail.RefreshDomain();
                mcmMail.RefreshIsPersonal();
                mcmMail.Changed = true;
                if (drMail.Table.Columns.Contains("CreateTime"))
                {
                    mcmMail.EisTs = DBHelper.GetInt64(drMail["CreateTime"]);
                }
                else
                {
                    try
                    {
                        // Without CreateTime, a refresh is queued unless the address equals EID,
                        // GBM or eidMark or contains groupMark; exceptions from this step are only
                        // logged.
                        if (mcmMail.Mail != ElectronicID.EID
                                        && mcmMail.Mail != ElectronicID.GBM
                                        && mcmMail.Mail != ElectronicID.eidMark
                                        && !mcmMail.Mail.Contains(ElectronicID.groupMark)
                                        )
                        {
                            ElectronicID.GetDataThreadBG.Invoke(() => mcmMail.RefreshMCMail());                            
                        }
                    }
                    catch (Exception e)
                    {
                        Tools.Log.Error(e.Message);
                    }

                }               
            }));
            return mcmMail;
        }

        public void RefreshDatabase()
        {
            // Changed is tested when queuing; the queued ThreadRefreshDatabase writes without
            // checking it again. RefreshContact, RefreshMCMail and RefreshMCMailControl follow the
            // same pattern.
            if (this.Changed)
            {
                ThreadStart tsRefreshDatabase = new ThreadStart(() => ThreadRefreshDatabase(this));
                ElectronicID.GetDataThreadBG.Invoke(tsRefreshDatabase);
            }
        }

        public static void ThreadRefreshDatabase(MCMail mcmMail)
        {
            // Null addresses and the eidMark and groupMark markers are never written.
            if (mcmMail.Mail == null)
            {
                return;
            }
            if (mcmMail.Mail == ElectronicID.eidMark)
            {
                return;
            }
            if (mcmMail.Mail == ElectronicID.groupMark)
            {
                return;
            }
            // INSERT OR IGNORE creates the row only if it is missing, and the UPDATE then sets
            // every column, so a row exists either way. Placeholder {7} supplies the escaped
            // address to both statements, and each flag becomes DBHelper.SOME_BOOLEAN[1] or [0].
            string strSQL = string.Format("INSERT OR IGNORE INTO Mail (Mail) VALUES('{7}');update Mail set GroupId = '{0}', Name = '{1}', IsContact = {2}, IsImport = {3},IsCommon = {4}, IsUser = {5},NoDisturb={6} where Mail = '{7}';", new object[] { EscapeSql(mcmMail.GroupID), EscapeSql(mcmMail.Name), DBHelper.SOME_BOOLEAN[(mcmMail.IsContact ? 1 : 0)], DBHelper.SOME_BOOLEAN[(mcmMail.IsImportant ? 1 : 0)], DBHelper.SOME_BOOLEAN[(mcmMail.IsCommon ? 1 : 0)], DBHelper.SOME_BOOLEAN[(mcmMail.Use ? 1 : 0)], DBHelper.SOME_BOOLEAN[(mcmMail.NoDisturb ? 1 : 0)], EscapeSql(mcmMail.Mail) });
            DBHelper.ExecuteSqlServerOnlyFirstInQueue(strSQL);
            // Changed is cleared once the statement has been handed to DBHelper.
            mcmMail.Changed = false;
        }

        public void RefreshContact()
        {
            if (this.Changed)
            {
                ThreadStart tsRefreshDatabase = new ThreadStart(() => ThreadRefreshContact(this));
                ElectronicID.GetDataThreadBG.Invoke(tsRefreshDatabase);
            }
        }

        public static void ThreadRefreshContact(MCMail mcmMail)
        {
            if (mcmMail.Mail == null)
            {
                return;
            }
            if (mcmMail.Mail == ElectronicID.eidMark)
            {
                return;
            }
            if (mcmMail.Mail == ElectronicID.groupMark)
            {
                return;
            }
            // Updates only: with no existing row nothing is written, and NoDisturb is left out of
            // this statement.
            string strSQL = string.Format("update Mail set GroupId = '{0}', Name = '{1}', IsContact = {2}, IsImport = {3},IsCommon = {4}, IsUser = {5} where Mail = '{6}';", new object[] { EscapeSql(mcmMail.GroupID), EscapeSql(mcmMail.Name), DBHelper.SOME_BOOLEAN[(mcmMail.IsContact ? 1 : 0)], DBHelper.SOME_BOOLEAN[(mcmMail.IsImportant ? 1 : 0)], DBHelper.SOME_BOOLEAN[(mcmMail.IsCommon ? 1 : 0)], DBHelper.SOME_BOOLEAN[(mcmMail.Use ? 1 : 0)], EscapeSql(mcmMail.Mail) });
            DBHelper.ExecuteSqlServerOnlyFirstInQueue(strSQL);
            mcmMail.Changed = false;
        }

        public void RefreshMCMail()
        {
            if (this.Changed)
            {
                ThreadStart tsRefreshMCMail = new ThreadStart(() => ThreadRefreshMCMail(this));
                ElectronicID.GetDataThreadBG.Invoke(tsRefreshMCMail);
            }
        }

        public void RefreshMCMailControl()
        {
            if (this.Changed)
            {
                ThreadStart tsSetMCMail = new ThreadStart(() => ThreadSetMCMail(this));
                ElectronicID.GetDataThreadBG.Invoke(tsSetMCMail);
            }
        }

        private static void ThreadRefreshMCMail(MCMail mcmMail)
        {
            // Writes the Mail table through both statements. It then queues the person's control
            // refresh if that person is in use, the company's visibility refresh, and finally
            // RefreshMCMailControl.
            MCMail.ThreadRefreshDatabase(mcmMail);
            MCMail.ThreadRefreshContact(mcmMail);
            if (mcmMail.Person != null && mcmMail.Use)
            {
                ElectronicID.GetDataThreadBG.Invoke(() => mcmMail.Person.RefreshPersonControl());
            }
            if (mcmMail.Company != null)
            {
                ElectronicID.GetDataThreadBG.Invoke(() => mcmMail.Company.RefreshCompanyVisibility());
            }
            ElectronicID.GetDataThreadBG.Invoke(() => mcmMail.RefreshMCMailControl());
        }

        public void SetMCMail()
        {
            NotifyCollectionClass<MCMailControl> lstMailControl;
            // Nothing happens when no control is registered for this address.
            if (!ElectronicID.MailControlList.TryGetValue(this.Mail, out lstMailControl)) return;
            foreach (var macControl in lstMailControl)
            {
                // Clearing DataContext before reassigning it forces the bindings to re-read even
                // when the same object is already bound, since WPF reports a DataContext change
                // only when the value differs.
                macControl.DataContext = null;
                macControl.DataContext = this;
                macControl.Print();
            }
            if (this.Mail == ElectronicID.EID)
            {
                if (ElectronicID.emoSelf != null) ElectronicID.emoSelf.DataContext = this;
            }
        }

        public static void ThreadSetMCMail(MCMail mcmMail)
        {
            NotifyCollectionClass<MCMailControl> lstMailControl;
            // A lookup outside the lock returns early; the lookup is repeated under
            // ElectronicID.mailControlListLockBG before iterating. Unlike SetMCMail, DataContext
            // is assigned without being cleared first.
            if (!ElectronicID.MailControlList.TryGetValue(mcmMail.Mail, out lstMailControl))
            {
                return;
            }
            lock (ElectronicID.mailControlListLockBG)
            {
                if (!ElectronicID.MailControlList.TryGetValue(mcmMail.Mail, out lstMailControl))
                {
                    return;
                }
                foreach (var macControl in lstMailControl)
                {
                    macControl.DataContext = mcmMail;
                    macControl.Print();
                }
                if (mcmMail.Mail == ElectronicID.EID)
                {
                    if (ElectronicID.emoSelf != null) ElectronicID.emoSelf.DataContext = mcmMail;
                }
            }
        }


        public static List<MCMail> GetFilter(string strFilter, int inMaxCount)
        {
         
            List<MCMail> mJ = new List<MCMail>();
            // Keeps cached entries that are contacts, have an address, match FilterNameEmail and
            // are not the signed-in address.
            mJ = mAllMail.Values.Where(e => e.IsContact != false).Where(e => e.Mail != null).Where(dd => dd.FilterNameEmail(strFilter)).Where(dd => dd.IsOneself == false).ToList();

            return mJ;
        }

        public bool FilterNameSimple(string strFilter)
        {
            // A filter starting with a digit is matched only as a prefix of the address; \d also
            // accepts non-ASCII Unicode digits.
            if (System.Text.RegularExpressions.Regex.IsMatch(strFilter, @"^[\d]"))
            {
                if (string.IsNullOrEmpty(this.mMail)) return false;
                return this.mMail.StartsWith(strFilter);
            }

            string strPinyin = StringHelper.GetPinyin(strFilter);
            
            // When StringHelper.GetPinyin returns the filter unchanged, the filter is matched as a
            // prefix of the name. Otherwise the raw filter is matched as a prefix of any
            // NamePinYin or FirstPinYin entry.
            if (strPinyin == strFilter)
            {
                return this.mName.StartsWith(strFilter);
            }
            return this.mNamePinYin.Any(x => x.StartsWith(strFilter)) || this.FirstPinYin.Any(x => x.StartsWith(strFilter));
        }

        public bool FilterNamePinYin(string strFilter)
        {
            // True when the filter prefixes any entry of either pinyin list.
            return this.mNamePinYin.Any(x => x.StartsWith(strFilter)) || this.FirstPinYin.Any(x => x.StartsWith(strFilter));
        }

        public bool FilterOther(string strFilter)
        {
            if (System.Text.RegularExpressions.Regex.IsMatch(strFilter, @"^[\d]"))
            {
                if (string.IsNullOrEmpty(this.mMail)) return false;
                return this.mMail.StartsWith(strFilter);
            }

            string strPinyin = StringHelper.GetPinyin(strFilter);

            // Same digit and unchanged-pinyin rules as FilterNameSimple, but the fallback checks
            // only FirstPinYin.
            if (strPinyin == strFilter)
            {
                return this.mName.StartsWith(strFilter);
            }
            return this.mFirstPinYin.Any(x => x.StartsWith(strFilter));
        }

        public bool Filter(string strFilter)
        {
            // Case-sensitive substring match in the name, the address or any entry of either
            // pinyin list.
            return this.mName.Contains(strFilter) ||
                   this.mMail.Contains(strFilter) ||
                   this.mNamePinYin.Any(x => x.Contains(strFilter)) ||
                   this.FirstPinYin.Any(x => x.Contains(strFilter));
        }

        public bool FilterNameEmail(string strFilter)
        {
            if (System.Text.RegularExpressions.Regex.IsMatch(strFilter, @"^[\d]"))
            {
                if (string.IsNullOrEmpty(this.mMail)) return false;
                return this.mMail.StartsWith(strFilter);
            }
            string strPinyin = StringHelper.GetPinyin(strFilter);

            // Uses the converted strPinyin. When it equals the filter, a Domain prefix match wins
            // first, then the name or pinyin prefixes. Otherwise it must prefix a NamePinYin or
            // FirstPinYin entry or the Domain. A filter ab that GetPinyin leaves unchanged matches
            // any Domain starting with ab.
            if (strPinyin == strFilter)
            {
                if (mDomain.StartsWith(strPinyin))
                {
                    return true;
                }
                return this.mName.StartsWith(strFilter) || this.FilterNamePinYin(strFilter);
            }
            return this.mNamePinYin.Any(x => x.StartsWith(strPinyin)) || this.FirstPinYin.Any(x => x.StartsWith(strPinyin)) || Domain.StartsWith(strPinyin);
        }

        /// <summary>
        /// Read once, when the type is first initialised, from ElectronicID.GetEisLanguage.
        /// </summary>
        private static string mFeedBackMail = ElectronicID.GetEisLanguage(209450);

        public static MCMail FeedBackMail
        {
            get
            {
                // Each read goes through MCMailFromMail, so the first one may query the Mail table
                // and cache the feedback address.
                return MCMail.MCMailFromMail(mFeedBackMail);
            }
        }
        private bool GetIsFeedBack()
        {
            // False while mFeedBacks is null; otherwise an exact, case-sensitive list lookup of
            // the address.
            return mFeedBacks != null && mFeedBacks.Contains(this.Mail);
        }

        private static List<string> mFeedBacks;

        private static List<string> mServiceAccount = null;
        private static List<string> ServiceAccount
        {
            get
            {
                return mServiceAccount;
            }
        }
        private static List<string> mSuperUsers = null;
        public static List<string> SuperUsers
        {
            get
            {
                return mSuperUsers;
            }
        }

        public static MCMail CreateAndRefreshPersonalContact(DataRow drContact)
        {
            // Builds an uncached instance from the row, then derives Domain and IsPersonal; the
            // callers store it in AllMail.
            var mcMail = DataRowToMCMail(drContact);
            mcMail.RefreshDomain();
            mcMail.RefreshIsPersonal();
            return mcMail;
        }

        #region 通讯录使用的成员
        private bool mIsCheck;
        /// <summary>
        /// 在选择联系人时被勾选
        /// </summary>
        public bool IsCheck
        {
            get { return mIsCheck; }
            // Goes through the inherited RefreshProperty, unlike the plain setters; IsChecked
            // reads the same field.
            set { this.RefreshProperty("IsCheck", ref mIsCheck, value); }
        }

        /// <summary>
        /// 同 IsCheck
        /// </summary>
        public bool IsChecked
        {
            get { return mIsCheck; }
        }

        /// <summary>
        /// 联系人界面显示的类型：是联系人时为 "Contacts"，否则为邮箱
        /// </summary>
        public string CurrentShowType
        {
            get { return IsContact ? "Contacts" : "Mail"; }
        }

        /// <summary>
        /// 邮件联系人
        /// </summary>
        public IEnumerable<MCContactMailManage> McmContactItems
        {
            // Returns the shared MailChatMessageManage.Instance list, the same for every MCMail.
            get { return MailChatMessageManage.Instance.MailContact; }
        }

        /// <summary>
        /// 联系人的分页数据
        /// </summary>
        public MCPagerCollection PagerCollection
        {
            // A new MCPagerCollection on every read, sized by enumerating the mail contacts.
            get { return new MCPagerCollection(McmContactItems.Count()); }
        }

        public bool IsRefreshSuccess { get; set; }

        /// <summary>
        /// 默认的邮箱账号：登录的邮箱
        /// </summary>
        public MCMail DefaultMailAccount
        {
            get { return DataManager.Instance.MMail; }
        }

        /// <summary>
        /// 有通讯录里的公司信息（按公司分组显示）
        /// </summary>
        public bool IsCompany
        {
            // Requires a company, a non-empty EISCompany and a non-null EISAllDepartment.
            get { return this.Company != null && !string.IsNullOrEmpty(this.Company.EISCompany) && this.Company.EISAllDepartment != null; }
        }

        /// <summary>
        /// 姓名第一个字的拼音（A–Z 分组用）
        /// </summary>
        public string FirstNamePY
        {
            // An empty string stands in when MCTools returns null, so grouping code never sees
            // null.
            get { return MCTools.GetPinyinFirstWord(this.Name) ?? ""; }
        }
        #endregion

        #region 界面使用的成员
        private string mTag;
        /// <summary>
        /// 界面标记（如搜索结果中选中时为 "Blue"）
        /// </summary>
        public string Tag
        {
            get { return mTag; }
            set { this.RefreshProperty("Tag", ref mTag, value); }
        }

        private MailType mMailType = MailType.USER;
        public MailType MailType
        {
            get { return mMailType; }
            set { mMailType = value; }
        }

        private object mSelectedMailInfo;
        /// <summary>
        /// 选择邮箱时对应的已选项
        /// </summary>
        public object SelectedMailInfo
        {
            get { return mSelectedMailInfo; }
            set { mSelectedMailInfo = value; }
        }

        private bool mIsSelected;
        public bool IsSelected
        {
            get { return mIsSelected; }
            set { this.RefreshProperty("IsSelected", ref mIsSelected, value); }
        }

        private bool mIsEmployeeQuitted;
        /// <summary>
        /// 已离职的员工
        /// </summary>
        public bool IsEmployeeQuitted
        {
            get { return mIsEmployeeQuitted; }
            set { mIsEmployeeQuitted = value; }
        }

        public string MMailAddress
        {
            get { return Mail; }
            set { Mail = value; }
        }

        public string MPersonName
        {
            get { return Name; }
            // A null or empty value falls back to the address.
            set { Name = string.IsNullOrEmpty(value) ? Mail : value; }
        }

        private bool mDeductedNumberIsShow = true;
        public bool MDeductedNumberIsShow
        {
            get { return mDeductedNumberIsShow; }
            set { mDeductedNumberIsShow = value; }
        }

        /// <summary>
        /// 头像上显示的名称（没有姓名时为邮箱）
        /// </summary>
        public string MNameOrMailad
        {
            get { return string.IsNullOrEmpty(Name) ? Mail : Name; }
        }

        /// <summary>
        /// 头像底色（按邮箱固定）
        /// </summary>
        public System.Windows.Media.Color MBackGround
        {
            // Recomputed by MCIcon.BackGroundOf from the address on each read.
            get { return MCIcon.BackGroundOf(Mail); }
        }

        /// <summary>
        /// 头像文件
        /// </summary>
        public string MIcon
        {
            // Reading Icon first builds the icon through RefreshIcon if none exists yet.
            get { return Icon == null ? null : Icon.MIcon; }
        }
        #endregion

        #region 服务器与登录使用的成员
        /// <summary>
        /// Builds an uncached instance with address and name both set to strMail; it is not added
        /// to AllMail.
        /// </summary>
        public MCMail(string strMail) : this()
        {
            this.Mail = strMail;
            this.Name = strMail;
        }

        /// <summary>
        /// 邮箱地址（同 Mail）
        /// </summary>
        public string Email
        {
            get { return Mail; }
            set { Mail = value; }
        }
        /// <summary>
        /// 邮箱地址（地址为 Mail）
        /// </summary>
        public MCMailAddress Address
        {
            // A new MCMailAddress wraps this instance on every read; the setter stores the
            // assigned value in Mail, which requires MCMailAddress to convert to string.
            get { return new MCMailAddress(this); }
            set { Mail = value; }
        }

        /// <summary>
        /// 是否为所在群（GroupID）的管理员
        /// </summary>
        public bool IsAdmin
        {
            get
            {
                // Looks up the group by GroupID; with no such group the answer is false.
                MCGroup mcgGroup = MCGroupManage.Instance.GetGroup(mGroupID);
                return mcgGroup != null && mcgGroup.UserIsAdmin(this);
            }
        }

        /// <summary>
        /// 是否为登录账号的邮箱
        /// </summary>
        public bool IsMyMail
        {
            // Case-insensitive comparison with MCAccount.GetDefaultAccountId, unlike the exact
            // comparison in IsOneself.
            get { return string.Equals(Mail, MCAccount.GetDefaultAccountId(), StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>
        /// 与此邮箱的会话
        /// </summary>
        public MCInstantMessageCollection GetInstantMessages()
        {
            return MCInstantMessageCollection.GetInfos(Address);
        }

        /// <summary>
        /// 显示名（同 Name）
        /// </summary>
        public string DisplayName
        {
            get { return Name; }
        }

        /// <summary>
        /// 发件人地址（同 Mail）
        /// </summary>
        public string FromAddress
        {
            get { return Mail; }
        }

        /// <summary>
        /// 发件人名字（同 Name）
        /// </summary>
        public string FromPerson
        {
            get { return Name; }
        }

        /// <summary>
        /// 邮箱用户名（@ 之前）
        /// </summary>
        public string Uid
        {
            // Takes the text before the first '@', so name@domain gives name; an address without
            // '@' is returned whole.
            get { return Mail == null ? null : Mail.Split('@')[0]; }
        }

        /// <summary>
        /// 显示名（同 Name）
        /// </summary>
        public string Alias
        {
            get { return Name; }
            set { Name = value; }
        }

        private string mPinyin2;
        public string Pinyin2
        {
            get { return mPinyin2; }
            set { mPinyin2 = value; }
        }

        private string mPhoneIndex;
        public string PhoneIndex
        {
            get { return mPhoneIndex; }
            set { mPhoneIndex = value; }
        }

        private string mPop3Server;
        /// <summary>
        /// 收信服务器
        /// </summary>
        public string Pop3Server
        {
            get { return mPop3Server; }
            set { mPop3Server = value; }
        }

        /// <summary>
        /// Created with the instance and has no setter, so parseResult writes Server into this
        /// existing object.
        /// </summary>
        private MCMailSmtp mSmtp = new MCMailSmtp();
        /// <summary>
        /// 发信服务器
        /// </summary>
        public MCMailSmtp Smtp
        {
            get { return mSmtp; }
        }

        /// <summary>
        /// 移除前通知绑定的界面
        /// </summary>
        public void BeforeRemove()
        {
            // Calls the inherited EndNotifyCollectionProperty before the instance is dropped.
            this.EndNotifyCollectionProperty();
        }

        /// <summary>
        /// 读取服务器返回的邮箱（应答的 data 或邮箱本身）：地址、姓名、收发信服务器
        /// </summary>
        public void parseResult(JObject joResult)
        {
            // Accepts either a reply with a data object or the mail object itself. Mail comes from
            // Mail or else email, a missing Name falls back to the address, and the setters
            // re-derive Domain and the pinyin lists.
            JObject joMail = joResult["data"] as JObject ?? joResult;
            this.Mail = (string)(joMail["Mail"] ?? joMail["email"]);
            this.Name = (string)joMail["Name"] ?? this.Mail;
            this.Pop3Server = (string)joMail["Pop3Server"];
            this.Smtp.Server = (string)joMail["Smtp"];
        }

        /// <summary>
        /// 更新邮箱设置的参数
        /// </summary>
        public Dictionary<string, string> toDictionary()
        {
            Dictionary<string, string> dicParameter = new Dictionary<string, string>();
            // Uses the key names parseResult accepts, so the four values map back to the same
            // properties.
            dicParameter["email"] = this.Mail;
            dicParameter["Name"] = this.Name;
            dicParameter["Pop3Server"] = this.Pop3Server;
            dicParameter["Smtp"] = this.Smtp.Server;
            return dicParameter;
        }
        #endregion
    }
}
