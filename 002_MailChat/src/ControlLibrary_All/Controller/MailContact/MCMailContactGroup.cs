/*
 * Holds one displayed group of contacts (a letter, a company or the important set) as a bindable
 * list of MCMailContact items, each wrapping one MCMail. Name is the key that callers match on,
 * and Text is the caption. InsertMail copies the mail's name and EIS company fields into the new
 * contact, while AddMail stores only the mail reference. RefreshMail recopies those fields, or
 * falls back to InsertMail when the mail is absent. Lookups and removals scan the list in order
 * and match a contact by comparing its Mail to the given MCMail with ==.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace MailChatControl
{
    public class MCMailContactGroup : NotifyPropertyClass
    {
        public string Text
        {
            get { return this.mText; }
            set { this.mText = value; }
        }
        private string mText = null;

        public string Name
        {
            get { return this.mName; }
            set { this.mName = value; }
        }
        private string mName = null;

        /// <summary>
        /// Callers may replace the whole list (the manager swaps in a sorted copy), so anything
        /// bound to the old instance stops seeing changes. The constructor supplies an empty list,
        /// so the members below can use it without a null check.
        /// </summary>
        public BindingList<MCMailContact> Mails
        {
            get { return this.mMails; }
            set { this.mMails = value; }
        }
        private BindingList<MCMailContact> mMails = null;

        private List<MCMail> mMailsList = null;

        private bool mIsCheck;
        /// <summary>
        /// 整组勾选：组内联系人随之勾选
        /// </summary>
        public bool IsCheck
        {
            get { return mIsCheck; }
            // Setting each contact's IsCheck also writes the value through to that contact's
            // MCMail, so checking a group checks every mail in it. The group's own change is
            // raised only after all contacts are updated.
            set
            {
                mIsCheck = value;
                foreach (MCMailContact mcContact in this.Mails)
                {
                    mcContact.IsCheck = value;
                }
                this.OnPropertyChanged("IsCheck");
            }
        }

        public int StaffCount
        {
            get
            {
                // Guards against Mails having been set to null from outside; with the
                // constructor's list, an empty group gives 0.
                if (this.Mails == null) return 0;
                return this.Mails.Count;
            }
        }



        /// <summary>
        /// Wraps the mail in a contact that has only Mail set: Name, Company, SortId and the other
        /// copied fields stay at their defaults. No duplicate check is made, so callers test
        /// ExistMail first when that matters.
        /// </summary>
        public void AddMail(MCMail mcmMail)
        {
            if (mcmMail == null)
            {
                return;
            }
            MCMailContact newMailContact = new MCMailContact();
            newMailContact.Mail = mcmMail;
            this.Mails.Add(newMailContact);
        }

        /// <summary>
        /// Clears the current list instance in place rather than replacing it, so bindings to Mails
        /// keep working.
        /// </summary>
        public void TrimMails()
        {
            this.mMails.Clear();
        }

        public bool ExistMail(MCMail mcmMail)
        {
            if (mcmMail == null)
            {
                return false;
            }
            for (int i = 0; i < this.Mails.Count; i++)
            {
                MCMail mcmPeek = this.Mails[i].Mail;
                if (mcmPeek == mcmMail)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Updates the first contact whose Mail is this mail with fresh copies of the name and the
        /// EIS company fields. When no contact matches, it inserts a new one, so the mail always
        /// ends up in the group. Company must be non-null, because it is dereferenced for every
        /// field.
        /// </summary>
        public void RefreshMail(MCMail mcmMail)
        {
            if (mcmMail == null)
            {
                return;
            }

            MCMailContact findMailContact = null;
            for (int i = 0; i < this.Mails.Count; i++)
            {
                MCMail mcmPeek = this.Mails[i].Mail;
                if (mcmPeek == mcmMail)
                {
                    findMailContact = this.Mails[i];
                    findMailContact.Name = mcmMail.Name;
                    findMailContact.Company = mcmMail.Company.EISCompany;
                    findMailContact.Department = mcmMail.Company.EISDepartment;
                    findMailContact.Title = mcmMail.Company.EISTitle;
                    findMailContact.Telephone = mcmMail.Company.EISPhone;
                    findMailContact.Address = mcmMail.Company.EISAddress;
                    findMailContact.SortId = mcmMail.Company.EISSortId;
                    findMailContact.IsTop = mcmMail.Company.EISIsTop;
                    return;
                }
            }

            this.InsertMail(mcmMail);
        }

        private void RefreshSortMial(MCMail mcmMail)
        {
            if (mcmMail == null)
            {
                return;
            }

            MCMailContact findMailContact = null;
            int intFindIndex;

            #region 找出指定mail的位置
            for (int i = 0; i < this.Mails.Count; i++)
            {
                MCMail mcmPeek = this.Mails[i].Mail;
                if (mcmPeek == mcmMail)
                {
                    findMailContact = this.Mails[i];
                    intFindIndex = i;
                    break;
                }
            }
            #endregion

            intFindIndex = this.mMails.Count;
            for (int i = 0; i < this.mMails.Count; i++)
            {
                MCMailContact scsMailPeek = this.mMails[i];
                if (scsMailPeek.SortId <= mcmMail.Company.EISSortId)
                {
                    continue;
                }
                else
                {
                    intFindIndex = i;
                    break;
                }
            }

            return;
        }

        /// <summary>
        /// Appends a fully populated contact at the end of the list; the manager sorts whole lists
        /// only when it rebuilds them. A checked mail makes the contact checked, while an unchecked
        /// mail leaves the contact in its default state.
        /// </summary>
        public void InsertMail(MCMail mcmMail)
        {
            if (mcmMail == null)
            {
                return;
            }

            MCMailContact newMailContact = new MCMailContact();
            newMailContact.Mail = mcmMail;
            newMailContact.Name = mcmMail.Name;
            newMailContact.Company = mcmMail.Company.EISCompany;
            newMailContact.Department = mcmMail.Company.EISDepartment;
            newMailContact.Title = mcmMail.Company.EISTitle;
            newMailContact.Telephone = mcmMail.Company.EISPhone;
            newMailContact.Address = mcmMail.Company.EISAddress;
            newMailContact.SortId = mcmMail.Company.EISSortId;
            newMailContact.IsTop = mcmMail.Company.EISIsTop;
            if (mcmMail.IsCheck == true)
            {
                newMailContact.IsCheck = true;
            }
            this.mMails.Add(newMailContact);

            this.RefreshSortMial(mcmMail);
        }

        /// <summary>
        /// Removes only the first contact wrapping the mail; an absent mail is ignored.
        /// </summary>
        public void RemoveMail(MCMail mcmMail)
        {
            if (mcmMail == null)
            {
                return;
            }
            for (int i = 0; i < this.Mails.Count; i++)
            {
                MCMailContact scsEmailPeek = this.Mails[i];
                if (scsEmailPeek.Mail == mcmMail)
                {
                    this.Mails.RemoveAt(i);
                    return;
                }
            }
        }

        private string GetNamePinYin(MCMail mcmMail)
        {
            string strFirstNamePinyin = MCTools.GetPinyinFirstWord(mcmMail.Name);
            if (MCTools.StringIsNonsense(strFirstNamePinyin) == true)
            {
                return null;
            }

            return strFirstNamePinyin;
        }



        /// <summary>
        /// Starts with an empty list, so adding, inserting and the loops over Mails work on a new
        /// group.
        /// </summary>
        public MCMailContactGroup()
        {
            this.mMails = new BindingList<MCMailContact>();
        }
    }
}
