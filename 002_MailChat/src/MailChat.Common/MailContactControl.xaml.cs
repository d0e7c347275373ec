/*
 * Shows the mail contacts in a tree view with an A–Z jump bar and keeps track of which contacts
 * are checked. RefreshContact binds the tree to MailChatMessageManage.Instance.MailContact when
 * the control loads. It binds again through the dispatcher whenever the manager reports
 * MailContactLastChanged while not loading. Clicking an item selects and checks it, and the first
 * click starts mPassMailContact with the current user; SetSelected and SelectedMail later re-check
 * items from that list or from a mail. Ctrl+A applies mToCheckedState, which
 * MCMailChecked_PropertyChanged updates from each check change it receives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using MailChatControl;
using System.Windows.Media.Animation;
using Tools;

namespace MailChat
{
    /// <summary>
    /// MailContactControl.xaml 的交互逻辑
    /// </summary>
    public partial class MailContactControl : UserControlMC
    {
        /// <summary>
        /// Found in the constructor by searching tvTreeView's visual tree, and exposed so callers
        /// can scroll the same viewer the A–Z bar uses.
        /// </summary>
        private ScrollViewer mTreeViewScrollViewer = null;
        public ScrollViewer TreeViewScrollViewer
        {
            get { return this.mTreeViewScrollViewer; }
        }
        private object mSelectedItem = null;
        /// <summary>
        /// The setter raises SelectedItemChanged on every assignment, even when the value is the
        /// same as before.
        /// </summary>
        public object SelectedItem 
        {
            get { return this.mSelectedItem; }
            set 
            {
                this.mSelectedItem = value;
                this.OnSelectedItemChanged();
            }
        }
        /// <summary>
        /// Null until the first item click creates it; until then, check changes and refreshes
        /// leave it untouched.
        /// </summary>
        private List<MCMailContact> mPassMailContact = null;
        /// <summary>
        /// Passed to CheckedState by the next Ctrl+A. It becomes false after a contact is unchecked
        /// and true again after one is checked.
        /// </summary>
        private bool mToCheckedState = true;
        private System.EventHandler SelectedItemChangedEvent;
        public event System.EventHandler SelectedItemChanged
        {
            add { this.SelectedItemChangedEvent += value; }
            remove { this.SelectedItemChangedEvent -= value; }
        }
        public void OnSelectedItemChanged() 
        {
            if (null != this.SelectedItemChangedEvent) 
            {
                this.SelectedItemChangedEvent(this, new EventArgs());
            }
        }

        /// <summary>
        /// Non-null only while the A–Z letter overlay is showing; its tick hides the overlay and
        /// sets this back to null.
        /// </summary>
        private DispatcherTimer mShowTxtAZ = null;
        private System.EventHandler GroupClickEvent;
        public event System.EventHandler GroupClick
        {
            add { this.GroupClickEvent += value; }
            remove { this.GroupClickEvent -= value; }
        }
        public MailContactControl()
        {
            this.InitializeComponent();
            // The viewer takes the control's background and gets a hidden vertical bar, and conAZ
            // is handed the same viewer so its A–Z choices act on the tree's scrolling.
            this.mTreeViewScrollViewer = Tools.WPFElementHelper.FindVisualChild<ScrollViewer>(this.tvTreeView);
            this.mTreeViewScrollViewer.Background = this.Background;
            this.mTreeViewScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            this.conAZ.TreeViewScrollViewer = this.mTreeViewScrollViewer;
            this.conAZ.SelectedAZChanged += this.AZScrollView_SelectedAZChanged;
        }
        protected override void OnLoaded()
        {
            base.OnLoaded();
            // The subscription starts at load, so contact changes made before loading are covered
            // only by the RefreshContact call that follows.
            MailChatMessageManage.Instance.PropertyChanged += this.Instance_PropertyChanged;
            this.RefreshContact();
        }
        /// <summary>
        /// A contact that becomes checked is removed from mPassMailContact, and one that becomes
        /// unchecked is added to it. Nothing is added or removed while the list is still null. For
        /// example, after unchecking one contact, the next Ctrl+A passes false.
        /// </summary>
        private void MCMailChecked_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            MCMailContact mailContact = sender as MCMailContact;
            if (mailContact.IsChecked)
            {
                if(null != this.mPassMailContact)
                    this.mPassMailContact.Remove(mailContact);
            }
            else 
            { 
                if (null != this.mPassMailContact)
                    this.mPassMailContact.Add(mailContact);
            }

            if (!mailContact.IsChecked && true == this.mToCheckedState)
            {
                this.mToCheckedState = false;
            }
            else if (mailContact.IsChecked && false == this.mToCheckedState)
            {
                this.mToCheckedState = true;
            }
        }

        private void Instance_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only MailContactLastChanged causes a refresh, and only when the manager is not
            // loading. BeginInvoke queues the refresh on the control's dispatcher instead of
            // running it inside the handler.
            if (e.PropertyName == nameof(MailChatMessageManage.MailContactLastChanged))
            {
                if (!MailChatMessageManage.Instance.IsLoading)
                {
                    this.Dispatcher.BeginInvoke((Action)this.RefreshContact);
                }
            }
        }

        /// <summary>
        /// Rebinds the tree to the manager's contact list and shows the no-contact label when the
        /// list is empty. It also collapses the loading row. Once mPassMailContact exists, the
        /// current user is appended to it on every refresh.
        /// </summary>
        private void RefreshContact()
        {
            List<MCMailContact> listMailContact = MailChatMessageManage.Instance.MailContact;
            if (null != MailChatMessageManage.Instance.CurrentUser)
            {
                if (null != this.mPassMailContact)
                {
                    this.mPassMailContact.Add(MailChatMessageManage.Instance.CurrentUser);
                }
            }
            // The ItemsSource assignment is queued, while the empty check below reads the same
            // list straight away.
            this.Dispatcher.BeginInvoke((Action)delegate ()
            {
                this.tvTreeView.ItemsSource = listMailContact;
            });
            if (listMailContact.Count == 0)
            {
                this.lblNoContact.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.lblNoContact.Visibility = System.Windows.Visibility.Hidden;
            }
            // Star heights of 0 and 1 hide the loading row and give the whole area to the tree
            // view.
            this.rowLoading.Height = new System.Windows.GridLength(0, System.Windows.GridUnitType.Star);
            this.rowTreeView.Height = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
        }

        /// <summary>
        /// Takes focus, sets SelectedItem from the item's header, then selects and checks the item.
        /// Marking the event handled stops the bubbling mouse-down from reaching later handlers.
        /// </summary>
        private void tvi_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem tvi = sender as TreeViewItem;
            if (null == tvi) return;
            this.tvTreeView.Focus();
            tvi.Focus();
            // Clearing IsSelected here and setting it again below lets a click on an already
            // selected item produce a fresh selection.
            tvi.IsSelected = false;
            this.SelectedItem = tvi.Header;
            // The first click creates the pass list holding the current user. With no current user
            // the method returns here, leaving the item unselected and unchecked and the event
            // unhandled.
            if (null == this.mPassMailContact)
            {
                MCMailContact mcmCurrent = MailChatMessageManage.Instance.CurrentUser;
                if (null == mcmCurrent) return;
                this.mPassMailContact = new List<MCMailContact>() { mcmCurrent };
            }

            tvi.IsSelected = true;
            if (tvi.Header is MCMailContact)
            {
                (tvi.Header as MCMailContact).IsChecked = true;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Ctrl+A on an item applies mToCheckedState through CheckedState to the selected contact
        /// only, and only when SelectedItem is an MCMailContact.
        /// </summary>
        private void tvi_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.A && (e.KeyboardDevice.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                if (null != this.SelectedItem && this.SelectedItem is MCMailContact)
                {
                    MCMailContact mcmcContact = this.SelectedItem as MCMailContact;
                    mcmcContact.CheckedState(this.mToCheckedState);
                    e.Handled = true;
                }
            }
        }
        private void tvi_MouseEnter(object sender, MouseEventArgs e)
        {
        }
        private void tvi_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void tvi_Selected(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 用于转发邮件时续上被转发人
        /// </summary>
        public void SetSelected() 
        {
            // Each item is used as its own container or looked up through the container generator;
            // items without a generated container come back null and are skipped. A contact that
            // is already checked or is in mPassMailContact is checked, selected and expanded.
            // Group items are expanded.
            ItemCollection ic = this.tvTreeView.Items;
            if (null == ic) return;
            foreach (Object o in ic)
            {
                TreeViewItem tvi = (o as TreeViewItem) ?? (this.tvTreeView.ItemContainerGenerator.ContainerFromItem(o) as TreeViewItem);
                if (null != tvi)
                {
                    if (tvi.Header is MCMailContact)
                    {
                        MCMailContact mc = tvi.Header as MCMailContact;
                        if (mc.IsChecked || (null != this.mPassMailContact && this.mPassMailContact.Contains(mc)))
                        {
                            mc.IsChecked = true;
                            tvi.IsSelected = true;
                            tvi.IsExpanded = true;
                        }
                    }
                    else if (tvi.Header is MCGroup)
                    {
                        tvi.IsExpanded = true;
                    }
                }
            }
        }

        /// <summary>
        /// 使当前邮件联系人鼠标会在联系人自定义容器上点击情况变为默认选中
        /// </summary>
        /// <param name="mcmMail"></param>
        public void SelectedMail(MCMail mcmMail)
        {
            // Walks the containers the same way as SetSelected. The match is the contact of
            // mcmMail when it is an MCGroupMail; for other mail types the conditional access
            // yields null, so only contacts already checked are reselected. A null mail skips
            // every contact.
            ItemCollection ic = this.tvTreeView.Items;
            if (null == ic) return;
            foreach (Object o in ic)
            {
                TreeViewItem tvi = (o as TreeViewItem) ?? (this.tvTreeView.ItemContainerGenerator.ContainerFromItem(o) as TreeViewItem);
                if (null != tvi)
                {
                    if (tvi.Header is MCMailContact)
                    {
                        MCMailContact mc = tvi.Header as MCMailContact;
                        if (null == mcmMail) continue;
                        if (mc.IsChecked || mc == (mcmMail as MCGroupMail)?.MailContact)
                        {
                            mc.IsChecked = true;
                            tvi.IsSelected = true;
                            tvi.IsExpanded = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ctrl+A on the tree applies mToCheckedState to each non-null contact in the manager's
        /// list, then gives focus back to the tree.
        /// </summary>
        void tvTreeView_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.A && (e.KeyboardDevice.Modifiers & System.Windows.Input.ModifierKeys.Control) == System.Windows.Input.ModifierKeys.Control)
            {
                var groups = MailChatMessageManage.Instance.MailContact;
                foreach (var mailContact in groups)
                {
                    if (null == mailContact) continue;
                    mailContact.CheckedState(this.mToCheckedState);
                }

                this.tvTreeView.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Each A–Z border carries a TreeViewItem in its Tag. That item's own Tag is the tree item
        /// to scroll to, and its Header is the letter text shown in the overlay.
        /// </summary>
        void AZScrollView_SelectedAZChanged(object sender, EventArgs e)
        {
            Border SenderBorder = sender as Border;
            if (null == SenderBorder) return;
            TreeViewItem tviTarget = (SenderBorder.Tag as TreeViewItem).Tag as TreeViewItem;
            if (null != tviTarget) tviTarget.BringIntoView();
            this.ShowTxtAZ((SenderBorder.Tag as TreeViewItem).Header as string);
        }

        /// <summary>
        /// The first call creates a one-second timer and shows the overlay. Later calls made while
        /// it is showing only change the text and restart the timer, so the overlay hides one
        /// second after the last letter chosen; picks at 0 s and 0.8 s hide it at about 1.8 s.
        /// </summary>
        private void ShowTxtAZ(string strAZ)
        {
            if (null == this.mShowTxtAZ)
            {
                this.lblAZ.Text = strAZ;
                this.mShowTxtAZ = new DispatcherTimer();
                this.mShowTxtAZ.Interval = TimeSpan.FromSeconds(1);
                this.mShowTxtAZ.Tick += this.MShowTimer_Tick;
                this.mShowTxtAZ.Start();
                this.bdAZ.Visibility = System.Windows.Visibility.Visible;
                this.lblAZ.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.lblAZ.Text = strAZ;
                this.mShowTxtAZ.Stop();
                this.mShowTxtAZ.Start();
            }
        }

        /// <summary>
        /// Stopping and clearing the timer makes the next ShowTxtAZ build a new one and show the
        /// overlay again.
        /// </summary>
        private void MShowTimer_Tick(object sender, EventArgs e)
        {
                this.bdAZ.Visibility = System.Windows.Visibility.Hidden;
                this.lblAZ.Visibility = System.Windows.Visibility.Hidden;
                this.mShowTxtAZ.Stop();
                this.mShowTxtAZ = null;
        }

        /// <summary>
        /// The back button is visible only while the mouse is over the tree.
        /// </summary>
        private void tvTreeView_MouseEnter(object sender, MouseEventArgs e)
        {
            this.btnBack.Visibility = System.Windows.Visibility.Visible;
        }

        private void tvTreeView_MouseLeave(object sender, MouseEventArgs e)
        {
            this.btnBack.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Raised by the back button with empty EventArgs.
        /// </summary>
        public event System.EventHandler BackClick;
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            if (null != this.BackClick)
            {
                this.BackClick(this, new EventArgs());
            }
        }

        private void tvi_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
