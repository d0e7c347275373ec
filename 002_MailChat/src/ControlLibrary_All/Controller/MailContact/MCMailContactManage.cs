/*
 * Builds and maintains the contact panel's three group lists from one shared list of MCMail:
 * Groups by the first pinyin letter of the name, CompanyGroups by EIS company, and ImportantGroups
 * as a single starred group. RefreshMails loads addresses from the database, gives each mail a
 * company record, then rebuilds the three lists, each as a new collection. The Add, Remove and
 * Refresh methods then patch single mails into these lists in place without re-sorting, so the
 * lists must already exist. Check state lives on the MCMail objects and is reached directly or
 * through contacts and groups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace MailChatControl
{
    public class MCMailContactManage : NotifyPropertyClass
    {
        private static MCMailContactManage mInstance = null;
        private static object mInstanceLockObject = new object();

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both saw null from each creating one.
        /// </summary>
        public static MCMailContactManage Instance
        {
            get
            {
                if (MCMailContactManage.mInstance == null)
                {
                    lock (MCMailContactManage.mInstanceLockObject)
                    {
                        if (MCMailContactManage.mInstance == null)
                        {
                            MCMailContactManage.mInstance = new MCMailContactManage();
                        }
                    }
                }

                return MCMailContactManage.mInstance;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to get the manager; every collection starts null
        /// until RefreshMails runs.
        /// </summary>
        private MCMailContactManage()
        {

        }
        


        /// <summary>
        /// Set true at the start of RefreshMails and false at its end; no change notification is
        /// raised for it.
        /// </summary>
        public bool IsLoading
        {
            get { return this.mIsLoading; }
            set { this.mIsLoading = value; }
        }
        private bool mIsLoading = false;

        /// <summary>
        /// True until a mail with a full EIS company record is grouped. HasCompanyGroups is only
        /// ever set to true in this class, so after that IsUserCompany stays false.
        /// </summary>
        public bool IsUserCompany
        {
            get { return !this.HasCompanyGroups; }
        }

        private bool HasCompanyGroups
        {
            get { return this.mHasCompanyGroups; }
            // Raises the change under IsUserCompany, the public property derived from this flag,
            // and only when the value actually flips.
            set
            {
                if (this.mHasCompanyGroups != value)
                {
                    this.mHasCompanyGroups = value;
                    this.OnPropertyChanged("IsUserCompany");
                }
            }
        }
        private bool mHasCompanyGroups = false;

        public BindingList<MCMailContactGroup> CompanyGroups
        {
            get { return this.mCompanyGroups; }
            set { this.mCompanyGroups = value; }
        }
        private BindingList<MCMailContactGroup> mCompanyGroups = null;

        public List<MCMailContactGroup> ImportantGroups
        {
            get { return this.mImportantGroups; }
            set { this.mImportantGroups = value; }
        }
        /// <summary>
        /// Every method of this class keeps this list to at most one group, the '★' group.
        /// </summary>
        private List<MCMailContactGroup> mImportantGroups = null;

        private bool HasGroups
        {
            get { return this.mHasGroups; }
            set
            {
                if (this.mHasGroups != value)
                {
                    this.mHasGroups = value;
                }
            }
        }
        private bool mHasGroups = false;

        public BindingList<MCMailContactGroup> Groups
        {
            get { return this.mGroups; }
            set { this.mGroups = value; }
        }
        private BindingList<MCMailContactGroup> mGroups = null;

        public List<MCMail> Mails
        {
            get { return this.mMails; }
            set { this.mMails = value; }
        }
        /// <summary>
        /// The shared list every builder reads; RefreshMails replaces it and RemoveMailContact
        /// removes from it.
        /// </summary>
        private List<MCMail> mMails = null;


        /// <summary>
        /// Only mails whose Company is set, with a non-empty EISCompany and a non-null
        /// EISAllDepartment, are grouped; others appear in no company group. Matching is
        /// case-insensitive: 'Acme' then 'ACME' land in one group whose Name is 'acme' and whose
        /// Text keeps the first spelling seen, 'Acme'. Contacts are added with AddMail, so they
        /// carry only the mail reference.
        /// </summary>
        public void GetCompanyGroups()
        {
            List<MCMailContactGroup> listGroup = new List<MCMailContactGroup>();
            
            for (int i = 0; i < this.Mails.Count; i++)
            {
                MCMail mcmMail = this.Mails[i];
                if (mcmMail.Company != null &&
                    string.IsNullOrEmpty(mcmMail.Company.EISCompany) == false &&
                    mcmMail.Company.EISAllDepartment != null)
                {
                    this.HasCompanyGroups = true;

                    bool isFound = false;
                    foreach (MCMailContactGroup groupListOrg in listGroup)
                    {
                        if (string.Equals(groupListOrg.Name.ToLower(), mcmMail.Company.EISCompany.ToLower()) == true)
                        {
                            groupListOrg.AddMail(mcmMail);
                            isFound = true;
                            break;
                        }
                    }
                    if (isFound == false)
                    {
                        MCMailContactGroup newGroupListOrg = new MCMailContactGroup();
                        newGroupListOrg.Text = mcmMail.Company.EISCompany;
                        newGroupListOrg.Name = mcmMail.Company.EISCompany.ToLower();
                        newGroupListOrg.AddMail(mcmMail);
                        listGroup.Add(newGroupListOrg);
                    }
                }
            }
            if (listGroup != null)
            {
                // Groups are ordered by MCTools.PinYinStringCompare on their captions, then each
                // group's contacts by the same comparison on the mail names. The sorted copy
                // replaces the group's Mails with a new list.
                listGroup.Sort((MCMailContactGroup x, MCMailContactGroup y) =>
                {
                    return MCTools.PinYinStringCompare(x.Text, y.Text);
                });
                for (int i = 0; i < listGroup.Count; i++)
                {
                    List<MCMailContact> listContact = new List<MCMailContact>(listGroup[i].Mails);
                    listContact.Sort((MCMailContact mcLeft, MCMailContact mcRight) =>
                    {
                        return MCTools.PinYinStringCompare(mcLeft.Mail.Name, mcRight.Mail.Name);
                    });
                    listGroup[i].Mails = new BindingList<MCMailContact>(listContact);
                }
            }
            // The setter raises no change notification; RefreshMails announces only Mails at its
            // end.
            this.CompanyGroups = new BindingList<MCMailContactGroup>(listGroup);
        }

        /// <summary>
        /// Keys each mail by the lowercased first character of MCTools.GetPinyinFirstWord for its
        /// name; a mail for which MCTools.StringIsNonsense holds gets no letter group. A group's
        /// Name is that single character and its Text the uppercase form, so a name whose pinyin
        /// starts with 'z' goes to the group named 'z' and shown as 'Z'. ExistMail keeps one
        /// contact per mail within a group.
        /// </summary>
        public void GetMailContact()
        {
            List<MCMailContactGroup> listGroup = new List<MCMailContactGroup>();

            for (int i = 0; i < this.Mails.Count; i++)
            {
                MCMail mcmMail = this.Mails[i];
                string strFirstNamePinyin = MCTools.GetPinyinFirstWord(mcmMail.Name);
                if (MCTools.StringIsNonsense(strFirstNamePinyin) == false)
                {
                    char chFirstLetter = char.ToLower(strFirstNamePinyin[0]);
                    this.HasGroups = true;

                    bool isFound = false;
                    foreach (MCMailContactGroup groupList in listGroup)
                    {
                        if (chFirstLetter == groupList.Name[0])
                        {
                            if (groupList.ExistMail(mcmMail) == false)
                            {
                                groupList.InsertMail(mcmMail);
                            }
                            isFound = true;
                            break;
                        }
                    }
                    if (isFound == false)
                    {
                        MCMailContactGroup newGroupList = new MCMailContactGroup();
                        newGroupList.Text = chFirstLetter.ToString().ToUpper();
                        newGroupList.Name = chFirstLetter.ToString();
                        newGroupList.InsertMail(mcmMail);
                        listGroup.Add(newGroupList);
                    }
                }
            }
            if (listGroup != null)
            {
                // Letters that MCTools.isLetter accepts map to their alphabet position ('a' is 1,
                // 'c' is 3), and anything else maps to 0, so non-letter groups come first. Groups
                // that tie at 0 have no defined order among themselves, because List.Sort is not
                // stable.
                listGroup.Sort((MCMailContactGroup x, MCMailContactGroup y) =>
                {
                    string strLeftFirstLetter = x.Name;
                    char chLeft = strLeftFirstLetter[0];
                    int intLeft = 0;
                    if (MCTools.isLetter(chLeft))
                    {
                        intLeft = (chLeft - 'a') + 1;
                    }

                    string strRightFirstLetter = y.Name;
                    char chRight = strRightFirstLetter[0];
                    int intRight = 0;
                    if (MCTools.isLetter(chRight))
                    {
                        intRight = (chRight - 'a') + 1;
                    }

                    return intLeft - intRight;
                });
                // Contacts inside each letter group are ordered by pinyin comparison of the mail
                // names, as in the company groups.
                for (int i = 0; i < listGroup.Count; i++)
                {
                    List<MCMailContact> listContact = new List<MCMailContact>(listGroup[i].Mails);
                    listContact.Sort((MCMailContact mcLeft, MCMailContact mcRight) =>
                    {
                        return MCTools.PinYinStringCompare(mcLeft.Mail.Name, mcRight.Mail.Name);
                    });
                    listGroup[i].Mails = new BindingList<MCMailContact>(listContact);
                }
            }
            this.Groups = new BindingList<MCMailContactGroup>(listGroup);
        }

        /// <summary>
        /// Collects every mail whose IsImportant is true into one group named and captioned '★'.
        /// With no important mails, ImportantGroups ends as an empty list rather than null.
        /// Contacts keep the order of Mails and are not sorted.
        /// </summary>
        private void GetImportantMailContact()
        {
            this.ImportantGroups = new List<MCMailContactGroup>();
            for (int i = 0; i < this.Mails.Count; i++)
            {
                MCMail mcmMail = this.Mails[i];
                if (mcmMail.IsImportant == true)
                {
                    this.HasGroups = true;

                    if (this.ImportantGroups.Count > 0)
                    {
                        MCMailContactGroup groupList = this.ImportantGroups[0];
                        if (groupList.ExistMail(mcmMail) == false)
                        {
                            groupList.InsertMail(mcmMail);
                        }
                    }
                    else
                    {
                        MCMailContactGroup newGroupList = new MCMailContactGroup();
                        newGroupList.Text = "★";
                        newGroupList.Name = "★";
                        newGroupList.InsertMail(mcmMail);
                        this.ImportantGroups.Add(newGroupList);
                    }
                }
            }
        }

        /// <summary>
        /// Patches one mail into the letter groups without rebuilding them. It joins the existing
        /// group for its first pinyin letter if it is not already there; otherwise a new group is
        /// put at index 0, regardless of alphabetical place. Nothing happens for a name with no
        /// usable pinyin, and the shared Mails list is left as it is. Groups must already be built.
        /// </summary>
        public void AddMailContact(MCMail mcmMail)
        {
            if (mcmMail == null)
            {
                return;
            }


            string strFirstNamePinyin = MCTools.GetPinyinFirstWord(mcmMail.Name);
            if (MCTools.StringIsNonsense(strFirstNamePinyin) == false)
            {
                char chFirstLetter = char.ToLower(strFirstNamePinyin[0]);
                for (int i = 0; i < this.Groups.Count; i++)
                {
                    MCMailContactGroup groupList = this.Groups[i];
                    if (chFirstLetter == groupList.Name[0])
                    {
                        if (groupList.ExistMail(mcmMail) == false)
                        {
                            groupList.InsertMail(mcmMail);
                        }
                        return;
                    }
                }
                MCMailContactGroup newGroupList = new MCMailContactGroup();
                newGroupList.Text = chFirstLetter.ToString().ToUpper();
                newGroupList.Name = chFirstLetter.ToString();
                // The empty group enters the bound list before the contact is inserted into it.
                this.Groups.Insert(0, newGroupList);
                newGroupList.InsertMail(mcmMail);
            }
        }

        /// <summary>
        /// Drops the mail from the shared Mails list first, then from the letter group chosen by
        /// the current name's first pinyin letter. That group stays in Groups even when it becomes
        /// empty.
        /// </summary>
        public void RemoveMailContact(MCMail mcmMail)
        {
            if (mcmMail == null)
            {
                return;
            }


            this.Mails.Remove(mcmMail);


            string strFirstNamePinyin = MCTools.GetPinyinFirstWord(mcmMail.Name);
            if (MCTools.StringIsNonsense(strFirstNamePinyin) == false)
            {
                char chFirstLetter = char.ToLower(strFirstNamePinyin[0]);
                for (int i = 0; i < this.Groups.Count; i++)
                {
                    MCMailContactGroup groupList = this.Groups[i];
                    if (chFirstLetter == groupList.Name[0])
                    {
                        if (groupList.ExistMail(mcmMail) == true)
                        {
                            groupList.RemoveMail(mcmMail);
                        }
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Puts the mail into the single '★' group, creating it at index 0 when ImportantGroups is
        /// empty. ImportantGroups must be non-null, so RefreshMails or GetImportantMailContact has
        /// to have run. AddMailToImportantGroups below follows the same steps.
        /// </summary>
        public void AddImprotantMailContact(MCMail mcmMail)
        {
            if (mcmMail == null)
            {
                return;
            }

            if (this.ImportantGroups.Count > 0)
            {
                MCMailContactGroup groupList = this.ImportantGroups[0];
                if (groupList.ExistMail(mcmMail) == false)
                {
                    groupList.InsertMail(mcmMail);
                }
                return;
            }
            MCMailContactGroup newGroupList = new MCMailContactGroup();
            newGroupList.Text = "★";
            newGroupList.Name = "★";
            this.ImportantGroups.Insert(0, newGroupList);
            newGroupList.InsertMail(mcmMail);
        }

        /// <summary>
        /// Removes the mail from the '★' group only if it is there; an empty ImportantGroups leaves
        /// nothing to do.
        /// </summary>
        public void RemoveImprotantMailContact(MCMail mcmMail)
        {
            if (mcmMail == null)
            {
                return;
            }
            
            if (this.ImportantGroups.Count > 0)
            {
                MCMailContactGroup groupList = this.ImportantGroups[0];
                if (groupList.ExistMail(mcmMail) == true)
                {
                    groupList.RemoveMail(mcmMail);
                }
            }
        }

        /// <summary>
        /// Removes and then adds, so the mail is placed under the letter its current name gives.
        /// </summary>
        public void RefreshNameContact(MCMail mcmMail)
        {
            if (mcmMail == null)
            {
                return;
            }

            this.RemoveMailContact(mcmMail);
            this.AddMailContact(mcmMail);
        }

        /// <summary>
        /// When a letter group exists for the name's first pinyin letter, RefreshMail there either
        /// updates the mail's contact or inserts it. Only when no such group exists, or the name
        /// has no usable pinyin, does the method fall back to removing and re-adding the mail.
        /// </summary>
        public void RefreshMailContact(MCMail mcmMail)
        {
            if (mcmMail == null)
            {
                return;
            }


            string strFirstNamePinyin = MCTools.GetPinyinFirstWord(mcmMail.Name);
            if (MCTools.StringIsNonsense(strFirstNamePinyin) == false)
            {
                char chFirstLetter = char.ToLower(strFirstNamePinyin[0]);
                for (int i = 0; i < this.Groups.Count; i++)
                {
                    MCMailContactGroup groupList = this.Groups[i];
                    if (chFirstLetter == groupList.Name[0])
                    {
                        groupList.RefreshMail(mcmMail);
                        return;
                    }
                }
            }

            this.RemoveMailContact(mcmMail);
            this.AddMailContact(mcmMail);
        }

        public void AddMailToImportantGroups(MCMail mcmMail)
        {
            if (mcmMail == null)
            {
                return;
            }

            if (this.ImportantGroups.Count > 0)
            {
                MCMailContactGroup groupList = this.ImportantGroups[0];
                if (groupList.ExistMail(mcmMail) == false)
                {
                    groupList.InsertMail(mcmMail);
                }
                return;
            }
            MCMailContactGroup newGroupList = new MCMailContactGroup();
            newGroupList.Text = "★";
            newGroupList.Name = "★";
            this.ImportantGroups.Insert(0, newGroupList);
            newGroupList.InsertMail(mcmMail);
        }

        public void RemoveMailToImportantGroups(MCMail mcmMail)
        {
            if (mcmMail == null)
            {
                return;
            }
            
            if (this.ImportantGroups.Count > 0)
            {
                MCMailContactGroup groupList = this.ImportantGroups[0];
                if (groupList.ExistMail(mcmMail) == true)
                {
                    groupList.RemoveMail(mcmMail);
                }
            }
        }



        /// <summary>
        /// Works on any company group list the caller supplies, comparing group names to EISCompany
        /// with exact, case-sensitive ==, while GetCompanyGroups stores lowercased names. For a
        /// checked mail, groups already holding it are left alone, other groups with a matching
        /// name get a new contact, and a new group named after the company is appended when no
        /// group holds or accepts it. For an unchecked mail, every matching group gets a contact
        /// without a duplicate check, and no group is created.
        /// </summary>
        public void AddMailToGroups(MCMail mcmMail, BindingList<MCMailContactGroup> listGroup)
        {
            if (mcmMail == null)
            {
                return;
            }

            if (mcmMail.IsCheck == true)
            {
                bool isMailAddInGroup = false;
                bool dirtyTag = false;
                for (int j = 0; j < listGroup.Count; j++)
                {
                    MCMailContactGroup group = listGroup[j];
                    for (int i = 0; i < group.StaffCount; i++)
                    {
                        if (group.Mails[i].Mail == mcmMail)
                        {
                            isMailAddInGroup = true;
                            dirtyTag = true;
                        }
                    }

                    // dirtyTag marks that this group already holds the mail, and it is reset
                    // before moving on. Example: a checked mail with company 'acme' and groups 'x'
                    // (already holding it) and 'acme': 'x' is skipped, 'acme' gets the mail, and
                    // no new group is made.
                    if (dirtyTag == true)
                    {
                        dirtyTag = false;
                        continue;
                    }

                    if (group.Name == mcmMail.Company.EISCompany)
                    {
                        isMailAddInGroup = true;
                        group.AddMail(mcmMail);
                        continue;
                    }
                    else
                    {
                        for (int i = 0; i < group.StaffCount; i++)
                        {
                            if (group.Mails[i].Mail == mcmMail)
                            {
                                isMailAddInGroup = true;
                                break;
                            }
                        }
                    }
                }
                if (isMailAddInGroup == false)
                {
                    MCMailContactGroup newGroup = new MCMailContactGroup();
                    newGroup.Text = mcmMail.Company.EISCompany;
                    newGroup.Name = mcmMail.Company.EISCompany;
                    listGroup.Add(newGroup);
                    newGroup.AddMail(mcmMail);
                }
            }
            else
            {
                // An unchecked mail without an EIS company is not added anywhere; Company itself
                // must be non-null in both branches.
                if (mcmMail.Company.EISCompany == null)
                {
                    return;
                }
                for (int i = 0; i < listGroup.Count; i++)
                {
                    MCMailContactGroup group = listGroup[i];
                    if (group.Name == mcmMail.Company.EISCompany)
                    {
                        group.AddMail(mcmMail);
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// A checked mail is refreshed in every group whose name equals its EIS company, and
        /// RefreshMail inserts it where it is absent. An unchecked mail is removed and re-added
        /// only when listGroup is really a BindingList, because those overloads take one; for any
        /// other IList nothing changes.
        /// </summary>
        public void RefreshMailToGroups(MCMail mcmMail, IList<MCMailContactGroup> listGroup)
        {
            if (mcmMail == null)
            {
                return;
            }

            if (mcmMail.IsCheck == true)
            {
                for (int i = 0; i < listGroup.Count; i++)
                {
                    MCMailContactGroup group = listGroup[i];
                    if (group.Name == mcmMail.Company.EISCompany)
                    {
                        group.RefreshMail(mcmMail);
                        continue;
                    }
                }
            }
            else
            {
                BindingList<MCMailContactGroup> bindingGroup = listGroup as BindingList<MCMailContactGroup>;
                if (bindingGroup != null)
                {
                    this.RemoveMailToGroups(mcmMail, bindingGroup);
                    this.AddMailToGroups(mcmMail, bindingGroup);
                }
            }
        }

        /// <summary>
        /// Visits every group: a group with the company's name loses its first contact for the
        /// mail, and any other group is scanned and loses the mail where it is found.
        /// </summary>
        public void RemoveMailToGroups(MCMail mcmMail, BindingList<MCMailContactGroup> listGroup)
        {
            if (mcmMail == null)
            {
                return;
            }

            for (int i = 0; i < listGroup.Count; i++)
            {
                MCMailContactGroup group = listGroup[i];
                if (group.Name == mcmMail.Company.EISCompany)
                {
                    group.RemoveMail(mcmMail);
                    continue;
                }
                else
                {
                    for (int j = 0; j < group.Mails.Count; j++)
                    {
                        MCMailContact mcMailContact = group.Mails[j];
                        if (mcMailContact.Mail == mcmMail)
                        {
                            group.RemoveMail(mcmMail);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chosen over the BindingList overload when the argument's static type is List. It removes
        /// the mail from the first group that holds it and reports whether anything was removed;
        /// later groups are not visited.
        /// </summary>
        public bool RemoveMailToGroups(MCMail mcmMail, List<MCMailContactGroup> listGroup)
        {
            if (mcmMail == null)
            {
                return false;
            }

            for (int i = 0; i < listGroup.Count; i++)
            {
                MCMailContactGroup group = listGroup[i];
                if (group.ExistMail(mcmMail) == true)
                {
                    group.RemoveMail(mcmMail);
                    return true;
                }
            }
            return false;
        }



        /// <summary>
        /// Marks every contact in all three group lists; contacts for the same mail in several
        /// groups are each updated.
        /// </summary>
        public void SetShowChecked()
        {
            foreach (MCMailContact mcContact in this.AllMailContact())
            {
                mcContact.ShowChecked = true;
            }
        }

        private IEnumerable<MCMailContact> AllMailContact()
        {
            // Null lists count as empty, so this works before any group list is built. The
            // sequence is lazy and reads the collections as they are when it is enumerated.
            IEnumerable<MCMailContactGroup> listGroup = (this.Groups ?? new BindingList<MCMailContactGroup>()).Concat(this.CompanyGroups ?? new BindingList<MCMailContactGroup>()).Concat(this.ImportantGroups ?? new List<MCMailContactGroup>());
            return listGroup.SelectMany(g => g.Mails);
        }

        /// <summary>
        /// 从数据库读出联系人邮箱，按 A–Z、公司、重要分组
        /// </summary>
        public void RefreshMails()
        {
            // IsLoading stays true while the database read and the three rebuilds run.
            this.IsLoading = true;
            List<string> listMail = new List<string>();
            // UNION merges mail addresses flagged as contacts with those in the Contact table and
            // drops duplicates, so each address is listed once.
            foreach (DataRow drMail in DBHelper.ExecuteDataTable("SELECT Mail FROM Mail WHERE IsContact = 1 UNION SELECT Mail FROM Contact").Rows)
            {
                listMail.Add(drMail["Mail"].ToString());
            }
            this.Mails = MCMail.MCMailsFromMails(listMail);
            // Mails without a company get a fresh MCMailCompany, which computes its display fields
            // from the mail at once. These new records have no EISCompany or EISAllDepartment, so
            // GetCompanyGroups leaves them out.
            foreach (MCMail mcmMail in this.Mails.Where(m => m.Company == null))
            {
                mcmMail.Company = new MCMailCompany(mcmMail);
            }
            // Each builder reads Mails and replaces only its own collection, so their order among
            // themselves does not change the result. All of them must follow the company
            // assignment above, because InsertMail and GetCompanyGroups read Company.
            this.GetMailContact();
            this.GetCompanyGroups();
            this.GetImportantMailContact();
            this.IsLoading = false;
            // Only Mails is announced; the group properties raise nothing when they are replaced.
            this.OnPropertyChanged("Mails");
        }

        /// <summary>
        /// Unchecks every company group and letter group, which cascades through each contact to
        /// its mail; the '★' group is not touched. Groups must be non-null, unlike CompanyGroups,
        /// which is tested.
        /// </summary>
        public void SetUnshowChecked()
        {
            if (this.CompanyGroups != null)
            {
                for (int i = 0; i < this.CompanyGroups.Count; i++)
                {
                    this.CompanyGroups[i].IsCheck = false;
                }
            }

            for (int i = 0; i < this.Groups.Count; i++)
            {
                this.Groups[i].IsCheck = false;
            }
        }

        /// <summary>
        /// Clears every contact first, which also unchecks each mail they wrap, then sets IsCheck
        /// on the listed MCMail objects only; this method does not update the contacts for those
        /// mails.
        /// </summary>
        public void SetDefaultChecked(List<MCMail> listDefaultChecked)
        {
            this.SetClearChecked();
            this.CheckedMail(listDefaultChecked);
        }

        public void SetClearChecked()
        {
            foreach (MCMailContact mcContact in this.AllMailContact())
            {
                mcContact.IsCheck = false;
            }
        }
        
        /// <summary>
        /// A null or empty list does nothing; the entries themselves must be non-null.
        /// </summary>
        public void CheckedMail(List<MCMail> listMail)
        {
            if (listMail == null || listMail.Count == 0)
            {
                return;
            }

            for (int i = 0; i < listMail.Count; i++)
            {
                listMail[i].IsCheck = true;
            }
        }

        public void CheckedMail(MCMail mcmMail)
        {
            if (mcmMail == null)
            {
                return;
            }
            mcmMail.IsCheck = true;
        }

        public void UncheckedMail(List<MCMail> listMail)
        {
            if (listMail == null || listMail.Count == 0)
            {
                return;
            }
            for (int i = 0; i < listMail.Count; i++)
            {
                listMail[i].IsCheck = false;
            }
        }

        public void UncheckedMail(MCMail mcmMail)
        {
            if (mcmMail == null)
            {
                return;
            }
            mcmMail.IsCheck = false;
        }

        /// <summary>
        /// 获取一个Mail对应的MailContact
        /// </summary>
        public MCMailContact GetMailContact(MCMail mcmMail)
        {
            if (mcmMail == null)
            {
                return null;
            }

            // Company mails are looked up in CompanyGroups; others by the first character of
            // FirstNamePY, which must be 'a' to 'z' and is compared to group names without
            // lowercasing. Either way, the first contact wrapping the mail is returned. When none
            // is found, or that letter lies outside a to z, an exception is thrown instead of
            // returning null; only a null mail gives null.
            if (mcmMail.IsCompany == true)
            {
                for (int i = 0; i < this.CompanyGroups.Count; i++)
                {
                    MCMailContactGroup groupOrg = this.CompanyGroups[i];
                    for (int j = 0; j < groupOrg.Mails.Count; j++)
                    {
                        if (groupOrg.Mails[j].Mail == mcmMail)
                        {
                            return groupOrg.Mails[j];
                        }
                    }
                }
            }
            else
            {
                char chFirstLetter = mcmMail.FirstNamePY[0];
                if (chFirstLetter >= 'a' && chFirstLetter <= 'z')
                {
                    for (int i = 0; i < this.Groups.Count; i++)
                    {
                        MCMailContactGroup groupList = this.Groups[i];
                        if (groupList.Name[0] != chFirstLetter)
                        {
                            continue;
                        }
                        for (int j = 0; j < groupList.Mails.Count; j++)
                        {
                            if (groupList.Mails[j].Mail == mcmMail)
                            {
                                return groupList.Mails[j];
                            }
                        }
                    }
                }
            }
            throw new Exception("在获取MailContact的时候MCMail找不到对应的属性。");
        }
    }
}
