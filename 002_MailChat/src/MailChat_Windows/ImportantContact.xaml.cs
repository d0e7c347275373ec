/*
 * Shows a small tree of the current account's three fixed entries (personal info, my mailboxes, my
 * groups) and reports activations through ContactTreeViewItemSelected. Items can be clicked,
 * selected, activated by Space or Enter, or chosen from a context menu. String headers instead
 * update SelectedItem and raise SelectedItemChanged. OnLoaded finds the tree's ScrollViewer,
 * creates the 2-second timer that hides the A-Z letter overlay and subscribes to
 * MCMailContactManage on the dispatcher, so contact changes rebuild the tree. The A-Z index jumps
 * to the item whose key sorts just before the chosen letter.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using MailChatControl;
using System.ComponentModel;
using System.Windows.Threading;
using SydaRix;

namespace MailChat
{
    /// <summary>
    /// ImportantContact.xaml 的交互逻辑
    /// </summary>
    public partial class ImportantContact : UserControlMC
    {
        /// <summary>
        /// Found in OnLoaded as the first ScrollViewer inside the tree; null until the control has
        /// loaded.
        /// </summary>
        private ScrollViewer mTreeViewScrollViewer = null;
        public ScrollViewer TreeViewScrollViewer
        {
            get
            {
                return mTreeViewScrollViewer;
            }
        }
        private object mSelectedItem = null;
        public object SelectedItem
        {
            get
            {
                return mSelectedItem;
            }
            // Assigning the same value again raises no event.
            set
            {
                if (mSelectedItem != value)
                {
                    mSelectedItem = value;
                    this.OnSelectedItemChanged();
                }
            }
        }

        public event EventHandler SelectedItemChanged;

        /// <summary>
        /// Raises with this control as sender; callers read SelectedItem for the new value.
        /// </summary>
        public void OnSelectedItemChanged()
        {
            if(SelectedItemChanged!=null)
            {
                SelectedItemChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Raised with the ContactTreeViewItem behind a clicked, selected, keyboard-activated or
        /// menu-chosen tree item.
        /// </summary>
        public event EventHandler<ContactTreeViewItemSelectedEventArgs> ContactTreeViewItemSelected;

        ContactTreeViewItem mCompanyItem = null;
        ContactTreeViewItem mMailItem = null;
        ContactTreeViewItem mGroupItem = null;

        /// <summary>
        /// When not null, every contact in this list takes over the IsChecked value of a mail whose
        /// checked state changes.
        /// </summary>
        List<MCMailContact> mPassMailContact = null;
        /// <summary>
        /// While false, a checked-state change also recomputes the three root icons.
        /// </summary>
        bool mToCheckedState = false;
        /// <summary>
        /// The container of the current selection; SetSelected only expands the first item while
        /// this is null.
        /// </summary>
        TreeViewItem mSelectedTreeViewItem = null;

        /// <summary>
        /// Shows lblAZ for two seconds after the last letter or key; created once in OnLoaded.
        /// </summary>
        DispatcherTimer mShowTxtAZ = null;
        public ImportantContact()
        {
            InitializeComponent();

        }
        protected override void OnLoaded()
        {
            base.OnLoaded();
            // The null checks make repeated loads reuse the same ScrollViewer and timer.
            if (mTreeViewScrollViewer == null)
            {
                mTreeViewScrollViewer = tvTreeView.GetFirstVisualChild<ScrollViewer>();
            }
            if (mShowTxtAZ == null)
            {
                mShowTxtAZ = new DispatcherTimer();
                mShowTxtAZ.Interval = TimeSpan.FromSeconds(2);
                mShowTxtAZ.Tick += MShowTimer_Tick;
            }
            // Contact manager changes may come from another thread, so they are handed to
            // MCCompany_PropertyChanged1 through BeginInvoke on the UI thread.
            MCMailContactManage.Instance.PropertyChanged += (s, e) => Dispatcher.BeginInvoke(new Action(() => MCCompany_PropertyChanged1(s, e)));
        }

        /// <summary>
        /// Only the "Companys" change rebuilds the tree; the loading indicator is shown and
        /// collapsed around the work in the same call.
        /// </summary>
        private void Instance_PropertyChanged1(object sender, PropertyChangedEventArgs e)
        {
            gifLoading.Visibility = Visibility.Visible;
            switch (e.PropertyName)
            {
                case "MailContact":
                    break;
                case "Companys":
                    RefreshContact();
                    break;
                default:
                    break;
            }
            gifLoading.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Rebuilds the tree when contacts or mails change; other property names only flash the
        /// loading indicator.
        /// </summary>
        private void MCCompany_PropertyChanged1(object sender, PropertyChangedEventArgs e)
        {
            MCMailContact mc = sender as MCMailContact;
            gifLoading.Visibility = Visibility.Visible;
            switch (e.PropertyName)
            {
                case "Contacts":
                case "Mails":
                    RefreshContact();
                    break;
                default:
                    break;
            }
            gifLoading.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Mirrors a mail's checked state into the pass-through contacts. It then recomputes the
        /// root icons from the account's current data, so mCompanyItem, mMailItem and mGroupItem
        /// must already exist from GetItemsSource.
        /// </summary>
        private void MCMailChecked_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            MCMail mc = sender as MCMail;
            gifLoading.Visibility = Visibility.Visible;
            switch (e.PropertyName)
            {
                case "IsChecked":
                    if (mPassMailContact != null)
                    {
                        foreach (MCMailContact m in mPassMailContact)
                        {
                            m.IsChecked = mc.IsChecked;
                        }
                    }
                    if (mToCheckedState == false)
                    {
                        mCompanyItem.Icon = MCGlobal.ContactIcoData.GetContactIcon(new MCMailContact[] {  MCGlobal.CurrentAccount.ContactMail}, true);
                        mMailItem.Icon = MCGlobal.ContactIcoData.GetContactIcon(MCGlobal.CurrentAccount.MyMails, true);
                        mGroupItem.Icon = MCGlobal.ContactIcoData.GetContactIcon(MCGlobal.CurrentAccount.MyGroups, true);
                    }
                    break;
                default:
                    break;
            }
            gifLoading.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The selected string is kept across the rebuild, shortened to its first three characters,
        /// so "abcdef" becomes "abc"; a non-string or null selection becomes "".
        /// </summary>
        private void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            gifLoading.Visibility = Visibility.Visible;
            string m_Selected = (this.mSelectedItem as string);
            if (m_Selected == null)
            {
                m_Selected = "";
            }
            else
            {
                if (m_Selected.Length > 3)
                {
                    m_Selected = m_Selected.Substring(0, 3);
                }
            }
            switch (e.PropertyName)
            {
                case "CurrentAccount":
                case "MailContact":
                    break;
                case "MyMails":
                case "MyGroups":
                case "MailContacts":
                case "AllContacts":
                case "TemporaryGroup":
                case "BlackList":
                case "Recents":
                    RefreshContact();
                    // The selection is restored synchronously through Invoke after RefreshContact,
                    // which goes through the SelectedItem setter and raises SelectedItemChanged
                    // when the value differs.
                    this.Dispatcher.Invoke(delegate
                    {
                        this.SelectedItem = m_Selected;
                    });
                    break;
                default:
                    break;
            }
            gifLoading.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Rebuilds the tree from a fresh list and switches between the tree and the "no contact"
        /// label depending on whether any items exist.
        /// </summary>
        private void RefreshContact()
        {
            var lst = GetItemsSource();
            // Setting ItemsSource to null first detaches the previous list, so the new one is
            // bound from scratch.
            tvTreeView.ItemsSource = null;

            tvTreeView.ItemsSource = lst;
            if (tvTreeView.Items.Count > 0)
            {
                lblNoContact.Visibility = Visibility.Collapsed;
                tvTreeView.Visibility = Visibility.Visible;
                SetSelected();
            }
            else
            {
                lblNoContact.Visibility = Visibility.Visible;
                tvTreeView.Visibility = Visibility.Collapsed;
            }

        }
        /// <summary>
        /// Returns a new list on each call. It is empty when the account has no mailboxes;
        /// otherwise it holds three new root items that also replace the fields used for icon
        /// updates.
        /// </summary>
        private List<Object> GetItemsSource()
        {
            List<Object> m_List = new List<object>();

            int ml_MyMailsCount = MCGlobal.CurrentAccount.MyMails.Length;

            // With no mailboxes the loading row collapses to zero height; otherwise it takes the
            // remaining space.
            if (ml_MyMailsCount == 0)
            {
                rowLoading.Height = new GridLength(0);
            }
            else
            {
                rowLoading.Height = new GridLength(1, GridUnitType.Star);
                mCompanyItem = new ContactTreeViewItem();
                mCompanyItem.Icon = MCGlobal.ContactIcoData.GetContactIcon(new MCMailContact[] { MCGlobal.CurrentAccount.ContactMail }, true);
                mCompanyItem.Name = "个人信息";
                mCompanyItem.Type = ContactTreeViewItemType.Company;
                m_List.Add(this.mCompanyItem);
                mMailItem = new ContactTreeViewItem();
                mMailItem.Icon = MCGlobal.ContactIcoData.GetContactIcon(MCGlobal.CurrentAccount.MyMails, true);
                mMailItem.Name = "我的邮箱";
                mMailItem.Type = ContactTreeViewItemType.Mail;
                m_List.Add(this.mMailItem);

                mGroupItem = new ContactTreeViewItem();
                mGroupItem.Icon = MCGlobal.ContactIcoData.GetContactIcon(MCGlobal.CurrentAccount.MyGroups, true);
                mGroupItem.Name = "我的群";
                mGroupItem.Type = ContactTreeViewItemType.Group;
                m_List.Add(this.mGroupItem);
            }
            return m_List;
        }

        /// <summary>
        /// Raises ContactTreeViewItemSelected on mouse-down for the item's header; a header that is
        /// not a ContactTreeViewItem arrives as null.
        /// </summary>
        private void tvi_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender == null || !(sender is TreeViewItem))
                return;

            TreeViewItem tvi = sender as TreeViewItem;

            if (ContactTreeViewItemSelected != null)
            {
                ContactTreeViewItemSelected(this, new ContactTreeViewItemSelectedEventArgs(tvi.Header as ContactTreeViewItem));
            }
        }
        /// <summary>
        /// The header is assumed to be a ContactTreeViewItem. Keys this method acts on are marked
        /// handled, and all other keys fall through to the default branch, which clears Handled
        /// again.
        /// </summary>
        private void tvi_KeyDown(object sender, KeyEventArgs e)
        {
            if (sender == null || !(sender is TreeViewItem))
                return;
            e.Handled = true;
            TreeViewItem tvi = sender as TreeViewItem;

            ContactTreeViewItem itm = tvi.Header as ContactTreeViewItem;
            switch (e.Key)
            {
                // Minus and plus, on the keypad and on the main keyboard, all toggle expansion,
                // and only for the mailbox and group entries; the personal-info entry ignores
                // them.
                case Key.Subtract:
                    if (itm.Type == ContactTreeViewItemType.Mail || itm.Type == ContactTreeViewItemType.Group)
                    {
                        tvi.IsExpanded = !tvi.IsExpanded;
                    }
                    break;
                case Key.OemMinus:
                    if (itm.Type == ContactTreeViewItemType.Mail || itm.Type == ContactTreeViewItemType.Group)
                    {
                        tvi.IsExpanded = !tvi.IsExpanded;
                    }
                    break;
                case Key.Add:
                    if (itm.Type == ContactTreeViewItemType.Mail || itm.Type == ContactTreeViewItemType.Group)
                    {
                        tvi.IsExpanded = !tvi.IsExpanded;
                    }
                    break;
                case Key.OemPlus:
                    if (itm.Type == ContactTreeViewItemType.Mail || itm.Type == ContactTreeViewItemType.Group)
                    {
                        tvi.IsExpanded = !tvi.IsExpanded;
                    }
                    break;
                // Space and Enter activate the item just like a click.
                case Key.Space:
                case Key.Enter:
                    if (ContactTreeViewItemSelected != null)
                    {
                        ContactTreeViewItemSelected(this, new ContactTreeViewItemSelectedEventArgs(itm));
                    }
                    break;
                default:
                    e.Handled = false;
                    break;
            }
        }
        /// <summary>
        /// Focusing the item that matches the stored selection when the pointer enters it lets
        /// keyboard input go to that item.
        /// </summary>
        private void tvi_MouseEnter(object sender, MouseEventArgs e)
        {
            TreeViewItem tvi = sender as TreeViewItem;

            if (tvi.Header == mSelectedItem)
            {
                tvi.Focus();
            }
        }
        /// <summary>
        /// A string header becomes the selection unless it is already selected. A
        /// ContactTreeViewItem raises the selection event, and any other header is stored without
        /// notification. Handled stays false so the click keeps routing.
        /// </summary>
        private void tvi_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is TreeViewItem)
            {
                TreeViewItem tvi = sender as TreeViewItem;
                if (tvi.Header is string)
                {
                    if (tvi.Header == mSelectedItem)
                    {
                        e.Handled = false;
                        return;
                    }

                    // The field is written directly instead of through SelectedItem, and the event
                    // is raised by hand.
                    mSelectedItem = tvi.Header as string;
                    mSelectedTreeViewItem = tvi;
                    if (mSelectedItem != null)
                    {
                        OnSelectedItemChanged();
                    }
                    e.Handled = false;
                }
                else
                {
                    if (tvi.Header is ContactTreeViewItem)
                    {
                        ContactTreeViewItem m_ContactTreeViewItem = tvi.Header as ContactTreeViewItem;
                        if (ContactTreeViewItemSelected != null)
                        {
                            ContactTreeViewItemSelected(this, new ContactTreeViewItemSelectedEventArgs(m_ContactTreeViewItem));
                        }
                    }
                    else
                    {
                        mSelectedItem = tvi.Header;
                        mSelectedTreeViewItem = tvi;
                        e.Handled = false;
                    }
                }
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Mirrors the mouse-up logic for keyboard or programmatic selection; a non-string header
        /// also gives the tree row the remaining height.
        /// </summary>
        private void tvi_Selected(object sender, RoutedEventArgs e)
        {
            if (sender is TreeViewItem)
            {
                TreeViewItem tvi = sender as TreeViewItem;

                if (tvi.Header == mSelectedItem)
                {

                }
                else if (tvi.Header is string)
                {
                    mSelectedItem = tvi.Header as string;
                    mSelectedTreeViewItem = tvi;
                    if (mSelectedItem != null)
                    {
                        OnSelectedItemChanged();
                    }
                }
                else
                {
                    rowTreeView.Height = new GridLength(1, GridUnitType.Star);
                    if (tvi.Header is ContactTreeViewItem)
                    {
                        ContactTreeViewItem m_ContactTreeViewItem = tvi.Header as ContactTreeViewItem;

                        if (ContactTreeViewItemSelected != null)
                        {
                            ContactTreeViewItemSelected(this, new ContactTreeViewItemSelectedEventArgs(m_ContactTreeViewItem));
                        }
                    }
                    else
                    {
                        mSelectedItem = tvi.Header;
                        mSelectedTreeViewItem = tvi;
                        e.Handled = false;
                    }
                }
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Without a stored selection, the first root item is selected through the setter. With
        /// one, the tree looks for the item whose long key equals the stored string and selects and
        /// expands its container.
        /// </summary>
        public void SetSelected()
        {
            if (this.mSelectedItem == null)
            {
                // GetItemsSource builds a fresh list here, so the selected object is a new root
                // item rather than one already bound to the tree.
                List<object> lst = GetItemsSource();
                if (lst.Count > 0)
                {
                    this.SelectedItem = lst[0];
                }
            }
            else
            {
                object oo = null;
                foreach (object o in (tvTreeView.ItemsSource as List<object>))
                {
                    if (o is MCMail && (o as MCMail).Address.Longkey == (mSelectedItem as string))
                    {
                        oo = o;
                        break;
                    }
                }
                if (oo != null)
                {
                    // Containers are searched among the tree's visual descendants by comparing
                    // each header with the found object by reference.
                    foreach (TreeViewItem tvi in tvTreeView.GetVisualDescendent<TreeViewItem>())
                    {
                        if (tvi.Header == oo)
                        {
                            tvi.IsSelected = true;
                            tvi.IsExpanded = true;
                            mSelectedTreeViewItem = tvi;
                            return;
                        }
                    }
                }
                // If no match was found and no container was remembered, the first tree item is
                // expanded so that something is visible.
                if (mSelectedTreeViewItem == null)
                {

                    TreeViewItem m_TreeViewItem = this.tvTreeView.GetFirstVisualDescendent<TreeViewItem>();
                    if (m_TreeViewItem != null)
                    {
                        m_TreeViewItem.IsExpanded = true;
                    }
                }
            }
        }
        //索引
        private void AZScrollView_SelectedAZChanged(object sender, EventArgs e)
        {
            // The A-Z handler works only on a List<object> source, and only string or MCMail items
            // take part in the comparison.
            if ((tvTreeView.ItemsSource is List<Object>) == false)
            {
                return;
            }
            AZScrollView m_AZScrollView = sender as AZScrollView;
            string strs = m_AZScrollView.SelectedAZ;
            ShowTxtAZ(strs);
            var items = (tvTreeView.ItemsSource as List<object>);

            int i_Last = -1;
            // Keys are walked in list order. The last key that sorts below the letter is
            // remembered, and the first key at or above it decides the jump. With keys "A", "C",
            // "E" and letter "D", "C" is remembered and "E" selects "C".
            for (int i = 0; i < items.Count; ++i)
            {
                if (!(items[i] is string) && !(items[i] is MCMail))
                {
                    continue;
                }
                // An equal key, or a first key already above the letter, selects the first item of
                // the tree rather than the matching one.
                if (MCGlobal.AreTheSame((items[i] is string ? (string)items[i] : (items[i] as MCMail).Address.Longkey), strs))
                {
                    tvTreeView.SelectFirst();
                    break;
                }
                else if (string.Compare((items[i] is string ? (string)items[i] : (items[i] as MCMail).Address.Longkey), strs) < 0)
                {
                    i_Last = i;
                    continue;
                }
                else
                {
                    if (i == 0)
                    {
                        tvTreeView.SelectFirst();
                    }
                    else if (i_Last == -1)
                    {
                        tvTreeView.SelectFirst();
                    }
                    else
                    {
                        tvTreeView.SelectTag((items[i_Last] is string ? (string)items[i_Last] : (items[i_Last] as MCMail).Address.Longkey));
                    }
                    break;
                }
            }
        }
        //快速选择
        private void tvTreeView_KeyDown(object sender, KeyEventArgs e)
        {
            ShowTxtAZ(e.Key.ToString());
        }
        /// <summary>
        /// Stopping and restarting the timer restarts the two-second countdown, so the letter stays
        /// visible until two seconds after the last call.
        /// </summary>
        private void ShowTxtAZ(string strAZ)
        {
            bdAZ.Visibility = Visibility.Visible;
            lblAZ.Text = strAZ;
            mShowTxtAZ.Stop();
            mShowTxtAZ.Start();
        }
        /// <summary>
        /// Hides the overlay and stops the timer, so it fires only once per ShowTxtAZ.
        /// </summary>
        private void MShowTimer_Tick(object sender, EventArgs e)
        {
            bdAZ.Visibility = Visibility.Hidden;
            mShowTxtAZ.Stop();
        }
        /// <summary>
        /// The A-Z index is visible only while the pointer is over the tree.
        /// </summary>
        private void tvTreeView_MouseEnter(object sender, MouseEventArgs e)
        {
            conAZ.Visibility = Visibility.Visible;
        }

        private void tvTreeView_MouseLeave(object sender, MouseEventArgs e)
        {
            conAZ.Visibility = Visibility.Hidden;
        }

        private void tvi_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        //右键菜单
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The menu item's CommandParameter must be the TreeViewItem; the event is raised with
            // the menu item, not this control, as sender.
            MenuItem mi = sender as MenuItem;
            if (sender == null || mi.CommandParameter == null || !(mi.CommandParameter is TreeViewItem))
                return;

            TreeViewItem tvi = mi.CommandParameter as TreeViewItem;

            if (ContactTreeViewItemSelected != null)
            {
                ContactTreeViewItemSelected(mi, new ContactTreeViewItemSelectedEventArgs(tvi.Header as ContactTreeViewItem));
            }
        }
    }
}
