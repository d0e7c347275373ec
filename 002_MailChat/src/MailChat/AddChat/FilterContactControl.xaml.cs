/*
 * Searches mail contacts, groups and departments for a typed filter and fills this panel's lists
 * with the matches. Filter replaces a GUID token and then starts a background thread that queries
 * the storages. It marshals the results to the UI thread, where they are applied only if the token
 * has not changed since. The Refresh methods share mShowCount as a running tally of header and
 * item rows, so each later section gets only the space left by earlier ones. NextIndex and
 * LastIndex move SelectedContact through the mail, group and department lists as if they were one
 * list, and each change of selection raises SelectedContactChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Threading;


using MailChatControl;
using MailChat.Properties;

namespace MailChat
{
    public partial class FilterContactControl : UserControlMC
    {
        #region Constructors

        public FilterContactControl()
        {
            InitializeComponent();
        }

        #endregion
        #region Filter

        #region Property

        /// <summary>
        /// Only stored and exposed through CanMailButton; nothing here reads it.
        /// </summary>
        private bool mCanMailButton;

        /// <summary>
        /// Chooses whether StartFilter queries mail; the show buttons below switch these three
        /// flags so that one category is on at a time.
        /// </summary>
        private bool mCanFilterMail;

        private bool mCanFilterGroup;

        private bool mCanFilterDepartment;

        /// <summary>
        /// Running row tally shared by the Refresh methods: each non-empty section adds one for its
        /// header plus its displayed items, and later sections are truncated against it.
        /// </summary>
        private int mShowCount;

        /// <summary>
        /// Minimum row budget; the Refresh methods use the larger of this and the number of
        /// 24-pixel rows that fit in ActualHeight.
        /// </summary>
        private int mMaxShowCount;

        /// <summary>
        /// Full result of the last mail query, kept so the show-all handler can rebind it
        /// untruncated. It is overwritten only when mail filtering is enabled, so it may still hold
        /// an older search.
        /// </summary>
        private List<MCMail> mFilterMail;

        private List<MCGroup> mFilterGroup;

        private List<MCDepartment> mFilterDepartment;

        /// <summary>
        /// Reset to false at the start of every search; only the show-all contact handler sets a
        /// flag true.
        /// </summary>
        private bool mShowAllMail;

        private bool mShowAllGroup;

        private bool mShowAllDepartment;

        /// <summary>
        /// Token identifying the current search; StopThreadFilter replaces it, so any thread that
        /// captured an older value discards its results.
        /// </summary>
        private string mThreadFilterId;

        /// <summary>
        /// Stays false until the first RefreshAddMail call. That first call either clears the add
        /// list and scrolls to the top (empty filter) or returns without binding anything
        /// (non-empty filter).
        /// </summary>
        private bool mHasSwitch;

        /// <summary>
        /// Same 24-pixel row height that the Refresh methods divide ActualHeight by.
        /// </summary>
        private int mRowHeight = 24;

        #endregion

        #region Method

        public bool CanMailButton
        {
            get { return mCanMailButton; }

            set { mCanMailButton = value; }
        }

        public bool CanFilterMail
        {
            get { return mCanFilterMail; }

            set { mCanFilterMail = value; }
        }

        public bool CanFilterGroup
        {
            get { return mCanFilterGroup; }

            set { mCanFilterGroup = value; }
        }

        public bool CanFilterDepartment
        {
            get { return mCanFilterDepartment; }

            set { mCanFilterDepartment = value; }
        }

        /// <summary>
        /// Read from config on every access; StartFilter searches groups only when this and
        /// CanFilterGroup are both true.
        /// </summary>
        public bool HasFilterGroup
        {
            get { return mSqlConfigStorage.CanDisplayFilterGroup(); }
        }

        public bool HasFilterDepartment
        {
            get { return mSqlConfigStorage.CanDisplayFilterDepartment(); }
        }

        public int ShowCount
        {
            get { return mShowCount; }

            set { mShowCount = value; }
        }

        public int MaxShowCount
        {
            get { return mMaxShowCount; }

            set { mMaxShowCount = value; }
        }

        /// <summary>
        /// The order matters: the token is replaced before ThreadFilter captures it, so the new
        /// thread carries the new token and any earlier search is abandoned.
        /// </summary>
        public void Filter(string strFilter)
        {
            StopThreadFilter();
            ThreadFilter(strFilter);
        }

        /// <summary>
        /// Only replaces the token. A running thread still finishes its queries, but its Dispatcher
        /// callback sees the mismatch and leaves the UI untouched.
        /// </summary>
        public void StopFilter()
        {
            StopThreadFilter();
        }

        /// <summary>
        /// Runs on the worker thread. The token is read first, so a later Filter or StopFilter call
        /// during the queries makes the UI update below skip. Each list starts empty, so the
        /// Refresh methods receive an empty list, never null, for any category that is switched
        /// off.
        /// </summary>
        private void StartFilter(string strFilter)
        {
            string strThreadFilterId = ThreadFilterId;

            List<MCMail> listMail = new List<MCMail>();
            List<MCGroup> listGroup = new List<MCGroup>();
            List<MCDepartment> listDepartment = new List<MCDepartment>();

            mShowAllMail = false;

            if (mCanFilterMail)
            {
                listMail = mSqlSelectedMailStorage.SelectLike(strFilter);
                mFilterMail = listMail;
            }

            mShowAllGroup = false;

            if (mCanFilterGroup == true && HasFilterGroup == true)
            {
                listGroup = mSqlGroupStorage.SelectLike(strFilter);
                mFilterGroup = listGroup;
            }

            mShowAllDepartment = false;

            if (mCanFilterDepartment == true && this.HasFilterDepartment == true)
            {
                listDepartment = mSqlDepartmentStorage.SelectLike(strFilter);
                mFilterDepartment = listDepartment;
            }

            // Dispatcher.Invoke blocks this worker until the UI thread has run the delegate. Any
            // exception from the invoke or the refresh is swallowed, so the background thread ends
            // quietly.
            try
            {

                Dispatcher.Invoke(new Action(delegate
                {
                    // The token check discards stale results. The Refresh calls must run in this
                    // order: RefreshAddMail resets mShowCount to 0, and each later section is
                    // limited by what the earlier ones added.
                    if (strThreadFilterId == ThreadFilterId)
                    {
                        RefreshAddMail(strFilter);
                        RefreshMail(listMail);
                        RefreshGroup(listGroup);
                        RefreshDepartment(listDepartment);

                        RefreshHasItems();
                    }
                    return;
                })
                );
            }
            catch { }
        }

        private string ThreadFilterId
        {
            get { return mThreadFilterId; }
        }

        /// <summary>
        /// A fresh GUID on every call, so no two searches ever share a token.
        /// </summary>
        private void StopThreadFilter()
        {
            mThreadFilterId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Captures the token on the calling thread, and the thread checks it again before
        /// querying. A search superseded before its thread starts does no database work. Called
        /// directly, without Filter, it keeps the current token and does not cancel an earlier run.
        /// </summary>
        public void ThreadFilter(string strFilter)
        {
            string strThreadFilterId = ThreadFilterId;

            ThreadStart tsAddEISUsers = delegate()
            {
                if (ThreadFilterId == strThreadFilterId)
                    StartFilter(strFilter);
            };

            Thread threadFilter = new Thread(tsAddEISUsers);
            // A background thread, so a pending search does not keep the process alive on exit.
            threadFilter.IsBackground = true;
            threadFilter.Start();
        }

        /// <summary>
        /// Runs first in the refresh sequence and resets the shared tally. With an empty filter it
        /// only sets the section's visibility from config and returns. The add-mail rows it binds
        /// are never added to mShowCount, so they do not reduce the space of the later sections.
        /// </summary>
        private void RefreshAddMail(string strFilter)
        {
            mShowCount = 0;

            if (strFilter.Equals(""))
            {
                if (mSqlConfigStorage.CanDisplayFindMail())
                {
                    grMail.Visibility = Visibility.Visible;
                    lvAddMail.Visibility = Visibility.Visible;
                }
                else
                {
                    grMail.Visibility = Visibility.Collapsed;
                    lvAddMail.Visibility = Visibility.Collapsed;
                }

                if (mHasSwitch == false)
                {
                    mHasSwitch = true;
                    lvAddMail.ItemsSource = new List<MCMail>();

                    svScroll.ScrollToVerticalOffset(0.0);
                }

                return;
            }
            else
            {
                // The first non-empty search after construction returns here without binding the
                // add list.
                if (mHasSwitch == false)
                {
                    mHasSwitch = true;
                    return;
                }
            
            }

            grMail.Visibility = Visibility.Visible;
            lvAddMail.Visibility = Visibility.Visible;

            mShowCount = 0;

            // ActualHeight is a double, so the division is fractional before the truncating cast.
            // Example: mMaxShowCount 5 and ActualHeight 240 give max(15, 30) = 30.
            int iMaxItemCount = Math.Max(mMaxShowCount * 3, (int) (ActualHeight / 24 * 3));

            // mShowCount was just reset to 0, so this branch runs only when the limit is 0 or
            // less, for example when mMaxShowCount is 0 and the control has no height yet.
            if (mShowCount >= iMaxItemCount)
            {
                btnShowAllContact.Visibility = Visibility.Visible;
                return;
            }
            else
            {
                btnShowAllContact.Visibility = Visibility.Collapsed;
            }

            // Fetches at most three times mMaxShowCount rows, whatever limit was computed above.
            lvAddMail.ItemsSource = mSqlMailStorage.SelectLike(strFilter, mMaxShowCount * 3);
        }

        /// <summary>
        /// Counts one row for the header of a non-empty list, then truncates the items to the rows
        /// left. Example: mMaxShowCount 5 and ActualHeight 120 give a limit of 5; 7 matches raise
        /// the tally to 1, 1+7 &gt; 5, so 5-1 = 4 items are bound and the tally ends at 5.
        /// </summary>
        private void RefreshMail(List<MCMail> listMail)
        {
            if (listMail.Count > 0)
            {
                mShowCount++;

                grMail.Visibility = Visibility.Visible;
                lvMail.Visibility = Visibility.Visible;
            }
            else
            {
                grMail.Visibility = Visibility.Collapsed;
                lvMail.Visibility = Visibility.Collapsed;
            }

            int iMaxItemCount = Math.Max(mMaxShowCount, (int) (this.ActualHeight / 24));

            if (mShowCount + listMail.Count > iMaxItemCount)
            {
                btnShowAllContact.Visibility = Visibility.Visible;

                // Math.Max(0, ...) keeps the GetRange count from going negative when earlier rows
                // already exceed the limit; the result is then an empty list.
                listMail = listMail.GetRange(0, Math.Max(0, iMaxItemCount - mShowCount));
            }
            else
            {
                btnShowAllContact.Visibility = Visibility.Collapsed;
            }


            lvMail.ItemsSource = listMail;

            mShowCount += listMail.Count;
        }

        /// <summary>
        /// Same budgeting as RefreshMail, continuing from the tally that mail left; the overflow
        /// here shows btnShowAllGroup.
        /// </summary>
        private void RefreshGroup(List<MCGroup> listGroup)
        {
            if (listGroup.Count > 0)
            {
                mShowCount++;

                grGroup.Visibility = Visibility.Visible;
                lvGroup.Visibility = Visibility.Visible;
            }
            else
            {
                grGroup.Visibility = Visibility.Collapsed;
                lvGroup.Visibility = Visibility.Collapsed;
            }

            int iMaxItemCount = Math.Max(mMaxShowCount, (int) (this.ActualHeight / 24));

            if (mShowCount + listGroup.Count > iMaxItemCount)
            {
                btnShowAllGroup.Visibility = Visibility.Visible;

                listGroup = listGroup.GetRange(0, Math.Max(0, iMaxItemCount - mShowCount));
            }
            else
            {
                btnShowAllGroup.Visibility = Visibility.Collapsed;
            }

            lvGroup.ItemsSource = listGroup;

            mShowCount += listGroup.Count;
        }

        /// <summary>
        /// Same budgeting as RefreshGroup, except that an empty result collapses only the list and
        /// leaves the department header visible.
        /// </summary>
        private void RefreshDepartment(List<MCDepartment> listDepartment)
        {
            if (listDepartment.Count > 0)
            {
                mShowCount++;

                grDepartment.Visibility = Visibility.Visible;
                lvDepartment.Visibility = Visibility.Visible;
            }
            else
            {
                grDepartment.Visibility = Visibility.Visible;
                lvDepartment.Visibility = Visibility.Collapsed;
            }

            int iMaxItemCount = Math.Max(mMaxShowCount, (int) (this.ActualHeight / 24));

            if (mShowCount + listDepartment.Count > iMaxItemCount)
            {
                btnShowAllDepartment.Visibility = Visibility.Visible;

                listDepartment = listDepartment.GetRange(0, Math.Max(0, iMaxItemCount - mShowCount));
            }
            else
            {
                btnShowAllDepartment.Visibility = Visibility.Collapsed;
            }

            lvDepartment.ItemsSource = listDepartment;

            mShowCount += listDepartment.Count;
        }

        /// <summary>
        /// Switches to the no-results label only when every section added nothing. When there are
        /// results, neither label is changed here.
        /// </summary>
        private void RefreshHasItems()
        {
            if (mShowCount == 0)
            {
                lblFilterIng.Visibility = Visibility.Collapsed;
                lblNoFilter.Visibility = Visibility.Visible;
            }

            RefreshControl();
        }

        private void RefreshControl()
        {
        }

        /// <summary>
        /// Treats mail, group and department items as one sequence in that order and moves the
        /// selection one step forward, wrapping from the last item to the first. With nothing
        /// selected the index goes from -1 to 0, so the first item is chosen. Example: 2 mails, 3
        /// groups, 1 department and group[2] selected give 2+2 = 4, then 5, which is department[0].
        /// </summary>
        public void NextIndex()
        {
            mCurrentPreviewMail = null;

            List<MCMail> mailList = GetListMailItemSource();
            List<MCGroup> groupList = GetListGroupItemSource();
            List<MCDepartment> departmentList = GetListDepartmentItemSource();

            // Null lists count as zero here, but the code below reads Count on each list directly.
            int lenth = 0;
            if (mailList != null) lenth += mailList.Count;
            if (groupList != null) lenth += groupList.Count;
            if (departmentList != null) lenth += departmentList.Count;

            if (lenth <= 0) return;

            int currentIndex = -1;

            if (this.SelectedContact is MCMail)
            {
                currentIndex = mailList.IndexOf((MCMail)this.SelectedContact);
            }
            else if (this.SelectedContact is MCGroup)
            {
                currentIndex = mailList.Count + groupList.IndexOf((MCGroup)this.SelectedContact);
            }
            else if (this.SelectedContact is MCDepartment)
            {
                currentIndex = mailList.Count + groupList.Count + departmentList.IndexOf((MCDepartment)this.SelectedContact);
            }

            if (currentIndex == lenth - 1)
            {
                currentIndex = 0;
            }
            else
            {
                currentIndex++;
            }
            if (mailList.Count > 0 && currentIndex >= 0 && currentIndex < mailList.Count)
            {
                this.SelectedContact = mailList[currentIndex];
                // Only mail selections are scrolled into view, and the scroll targets lvAddMail.
                lvAddMail.ScrollIntoView(this.SelectedContact);

                return;
            }

            if (groupList.Count > 0 && currentIndex >= mailList.Count && currentIndex < mailList.Count + groupList.Count)
            {
                this.SelectedContact = groupList[currentIndex - mailList.Count];

                return;
            }

            if (departmentList.Count > 0 && currentIndex >= mailList.Count && currentIndex < mailList.Count + groupList.Count + departmentList.Count)
            {
                this.SelectedContact = departmentList[currentIndex - mailList.Count - groupList.Count];

                return;
            }
        }

        /// <summary>
        /// Mirror of NextIndex: steps backward and wraps from index 0 to the last item. With
        /// nothing selected the index goes from -1 to -2, which matches no range, so the selection
        /// stays unchanged. Example: 2 mails, 3 groups, 1 department and mail[0] selected give 5,
        /// which is department[0].
        /// </summary>
        public void LastIndex()
        {
            mCurrentPreviewMail = null;

            List<MCMail> mailList = GetListMailItemSource();
            List<MCGroup> groupList = GetListGroupItemSource();
            List<MCDepartment> departmentList = GetListDepartmentItemSource();

            int lenth = 0;
            if (mailList != null) lenth += mailList.Count;
            if (groupList != null) lenth += groupList.Count;
            if (departmentList != null) lenth += departmentList.Count;

            if (lenth <= 0) return;


            int currentIndex = -1;

            if (this.SelectedContact is MCMail)
            {
                currentIndex = mailList.IndexOf((MCMail)this.SelectedContact);
            }
            else if (this.SelectedContact is MCGroup)
            {
                currentIndex = mailList.Count + groupList.IndexOf((MCGroup)this.SelectedContact);
            }
            else if (this.SelectedContact is MCDepartment)
            {
                currentIndex = mailList.Count + groupList.Count + departmentList.IndexOf((MCDepartment)this.SelectedContact);
            }

            if (currentIndex == 0)
            {
                currentIndex = lenth - 1;
            }
            else
            {
                currentIndex--;
            }
            if (mailList.Count > 0 && currentIndex >= 0 && currentIndex < mailList.Count)
            {
                this.SelectedContact = mailList[currentIndex];

                lvAddMail.ScrollIntoView(this.SelectedContact);

                return;
            }

            if (groupList.Count > 0 && currentIndex >= mailList.Count && currentIndex < mailList.Count + groupList.Count)
            {
                this.SelectedContact = groupList[currentIndex - mailList.Count];

                return;
            }

            if (departmentList.Count > 0 && currentIndex >= mailList.Count + groupList.Count && currentIndex < mailList.Count + groupList.Count + departmentList.Count)
            {
                this.SelectedContact = departmentList[currentIndex - mailList.Count - groupList.Count];

                return;
            }
        }

        /// <summary>
        /// Acts on the current selection by type. A mail is recorded through MailSelectedItem, a
        /// group opens its window by ID, and a department switches SelectedFunction to Select and
        /// raises the change event again so listeners can act on the new mode.
        /// </summary>
        public void Enter()
        {
            if (this.SelectedContact is MCMail)
            {
                MailSelectedItem();
                return;
            }

            if (this.SelectedContact is MCGroup)
            {
                MCGroup mcgGroup = (MCGroup)this.SelectedContact;

                GroupWindow.ShowGroup(mcgGroup.ID);
                return;
            }

            if (this.SelectedContact is MCDepartment)
            {
                SelectedFunction = FilterSelectedFunction.Select;

                OnSelectedContactChanged();
            }
        }

        private void lvAddMail_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            MailSelectedItem();
        }

        /// <summary>
        /// Refreshes the stored name, bumps the usage count with the Now marker and inserts the
        /// mail into the selected-mail storage. That storage is the one StartFilter searches for
        /// mail, so chosen addresses turn up in later mail results.
        /// </summary>
        public void MailSelectedItem()
        {
            if (this.SelectedContact is MCMail)
            {
                MCMail lmMail = (MCMail) this.SelectedContact;

                mSqlMailStorage.UpdateUserName(lmMail, lmMail.Name, true);

                mSqlMailStorage.UpdateCount(lmMail, SqlMailStorage.SqlWhereType.Now);

                mSqlSelectedMailStorage.Insert(lmMail);
            }
        }

        private void lvMail_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A click on an Image inside the row is marked handled unless the mail is a TEMP_USER,
            // which stops the event from bubbling further.
            if (e.OriginalSource is System.Windows.Controls.Image)
            {
                if (((MCMail) this.SelectedContact).MailType != MailType.TEMP_USER)
                {
                    e.Handled = true;
                }
            }

            // Updates the name and usage count as MailSelectedItem does, but does not insert into
            // the selected-mail storage.
            if (this.SelectedContact is MCMail)
            {
                MCMail lmMail = (MCMail) this.SelectedContact;

                mSqlMailStorage.UpdateUserName(lmMail, lmMail.Name, true);

                mSqlMailStorage.UpdateCount(lmMail, SqlMailStorage.SqlWhereType.Now);

            }
        }

        private void lvGroup_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.SelectedContact is MCGroup)
            {
                MCGroup mgMail = (MCGroup) this.SelectedContact;

                // Groups whose ID starts with the create-group prefix are skipped, so their name
                // and count are never written to storage.
                if (mgMail.ID.StartsWith(EISConfig.CreateGroupPre))
                {
                    return;
                }

                mSqlGroupStorage.UpdateUserName(mgMail, mgMail.Name, true);

                mSqlGroupStorage.UpdateCount(mgMail, SqlGroupStorage.SqlWhereType.Now);
            }
        }

        private void lvDepartment_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.SelectedContact is MCDepartment)
            {
                MCDepartment mdMail = (MCDepartment) this.SelectedContact;

                mSqlDepartmentStorage.UpdateUserName(mdMail, mdMail.Name, true);

                mSqlDepartmentStorage.UpdateCount(mdMail, SqlDepartmentStorage.SqlWhereType.Now);
            }
        }

        #endregion

        #region Event
        #region property

        private object mSelectedContact;

        /// <summary>
        /// Assigning the current value does nothing. For a new item of a known type, the previous
        /// item's Tag is cleared and the new one's Tag becomes "Blue". The previous Tag is cleared
        /// only when it has the same type as the new one, so moving from a mail to a group leaves
        /// the mail's Tag set. A value of any other type is stored as null. Every real change
        /// raises SelectedContactChanged.
        /// </summary>
        public object SelectedContact
        {
            get { return mSelectedContact; }

            set
            {
                if (mSelectedContact != value)
                {
                    if (value is MCMail)
                    {
                        MCMail mmMail = mSelectedContact as MCMail;

                        if (mmMail != null) mmMail.Tag = "";

                        mmMail = (MCMail) value;

                        if (mmMail != null) mmMail.Tag = "Blue";

                        mSelectedContact = mmMail;
                    }
                    else if (value is MCGroup)
                    {
                        MCGroup mgGroup = mSelectedContact as MCGroup;

                        if (mgGroup != null) mgGroup.Tag = "";

                        mgGroup = (MCGroup) value;

                        if (mgGroup != null) mgGroup.Tag = "Blue";

                        mSelectedContact = mgGroup;
                    }
                    else if (value is MCDepartment)
                    {
                        MCDepartment mdDepartment = mSelectedContact as MCDepartment;

                        if (mdDepartment != null) mdDepartment.Tag = "";

                        mdDepartment = (MCDepartment) value;

                        if (mdDepartment != null) mdDepartment.Tag = "Blue";

                        mSelectedContact = mdDepartment;
                    }
                    else if (value == null)
                    {
                        if (mSelectedContact is MCMail)
                        {
                            MCMail mmMail = (MCMail) mSelectedContact;

                            if (mmMail != null) mmMail.Tag = "";
                        }
                        else if (mSelectedContact is MCGroup)
                        {
                            MCGroup mgGroup = (MCGroup) mSelectedContact;

                            if (mgGroup != null) mgGroup.Tag = "";
                        }
                        else if (mSelectedContact is MCDepartment)
                        {
                            MCDepartment mdDepartment = (MCDepartment) mSelectedContact;

                            if (mdDepartment != null) mdDepartment.Tag = "";
                        }

                        mSelectedContact = value;
                    }
                    else
                    {
                        mSelectedContact = null;
                    }

                    OnSelectedContactChanged();
                }
            }
        }

        private FilterSelectedFunction mSelectedFunction;

        /// <summary>
        /// Enter sets this to Select for departments; listeners of SelectedContactChanged can read
        /// it.
        /// </summary>
        public FilterSelectedFunction SelectedFunction
        {
            get { return mSelectedFunction; }

            set { mSelectedFunction = value; }
        }

        #endregion

        #region Event

        private EventHandler mSelectedContactChanged;

        /// <summary>
        /// Explicit accessors over the private delegate, which OnSelectedContactChanged invokes.
        /// </summary>
        public event EventHandler SelectedContactChanged
        {
            add { mSelectedContactChanged += value; }

            remove { mSelectedContactChanged -= value; }
        }

        /// <summary>
        /// Raises the event synchronously on the caller's thread; with no subscribers nothing
        /// happens.
        /// </summary>
        private void OnSelectedContactChanged()
        {
            if (mSelectedContactChanged != null)
                mSelectedContactChanged(this, EventArgs.Empty);
        }

        #endregion
        #endregion

        #region Test

        /// <summary>
        /// Switches to mail-only filtering and shows the full last mail result in the add list.
        /// Setting ItemsSource to null first forces a rebind even when mFilterMail is the same list
        /// instance as before.
        /// </summary>
        private void btnShowAllContact_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            mCanFilterMail = true;
            mCanFilterGroup = false;
            mCanFilterDepartment = false;

            lvAddMail.ItemsSource = null;
            lvAddMail.ItemsSource = mFilterMail;

            mShowAllMail = true;
        }

        /// <summary>
        /// Only changes the category flags, which take effect on the next Filter call; the
        /// displayed lists stay as they are.
        /// </summary>
        private void btnShowAllGroup_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            mCanFilterMail = false;
            mCanFilterGroup = true;
            mCanFilterDepartment = false;
        }

        private void btnShowAllDepartment_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            mCanFilterMail = false;
            mCanFilterGroup = false;
            mCanFilterDepartment = true;
        }

        #endregion
        #region Test

        /// <summary>
        /// Like the show-all handlers, these only set the flags that the next search reads.
        /// </summary>
        private void btnShowContact_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            mCanFilterMail = true;
            mCanFilterGroup = false;
            mCanFilterDepartment = false;
        }

        private void btnShowGroup_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            mCanFilterMail = false;
            mCanFilterGroup = true;
            mCanFilterDepartment = false;
        }

        private void btnShowDepartment_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            mCanFilterMail = false;
            mCanFilterGroup = false;
            mCanFilterDepartment = true;
        }
        #endregion
        #endregion

        /// <summary>
        /// 勾选的邮箱
        /// </summary>
        public System.ComponentModel.BindingList<MCMail> AllCheckedMail
        {
            // Shared singleton collection; BindingList raises list-change notifications, so
            // bindings update when mails are checked elsewhere.
            get { return MCMailChecked.Instance.AllCheckedMail; }
        }
    }
}
