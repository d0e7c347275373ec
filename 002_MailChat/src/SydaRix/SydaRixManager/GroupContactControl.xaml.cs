/*
 * Lists either the secondary groups of the group selected in MCGroupContact.mDefault or, when none
 * is selected, all groups of SydaRixManager.mGroupManager. OnLoaded registers resource-style
 * monitoring for three source objects, subscribes to the group manager's PropertyChanged and fills
 * the list; each later change re-fills it on the UI thread. Selection in lvGroup is mirrored into
 * SelectedItem, which raises SelectedItemChanged. A double click adds the clicked group to the
 * selected group's secondary list.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MailChatControl;

namespace SydaRix
{
    /// <summary>
    /// GroupContactControl.xaml 的交互逻辑
    /// </summary>
    public partial class GroupContactControl : UserControlMC
    {
        private Object mSelectedItem;

        /// <summary>
        /// The setter raises SelectedItemChanged on every assignment, even when the value is the
        /// same.
        /// </summary>
        public Object SelectedItem
        {
            get
            {
                return mSelectedItem;
            }

            set
            {
                mSelectedItem = value;

                OnSelectedItemChanged();
            }
        }

        /// <summary>
        /// 选中项改变时发生。
        /// </summary>
        public event EventHandler SelectedItemChanged;

        public void OnSelectedItemChanged()
        {
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, new EventArgs());
            }
        }

        public GroupContactControl()
            : base()
        {
            InitializeComponent();
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            mRsoInitObjects = new ObservableCollectionMC<Object>();
            mRsoInitObjects.Add(MCGroupContact.mDefault);
            // SydaRix here resolves to the nested static class at the end of this class, not to
            // the namespace, and yields MCChatsMgr.Instance.
            mRsoInitObjects.Add(SydaRix.tcChat);
            mRsoInitObjects.Add(SydaRixManager.mLinkNetManager);

            foreach (Object objSource in mRsoInitObjects)
            {
                MCResourceStyleObject.Default.MonitorChangesByProperties(this.Resources, "", objSource);
            }

            SydaRixManager.mGroupManager.PropertyChanged += Instance_PropertyChanged;
            RefreshContact();
        }

        private void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // BeginInvoke queues the refresh on the control's dispatcher, so it runs on the UI
            // thread whatever thread raises the event.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                RefreshContact();
            }));
        }

        private void RefreshContact()
        {
            // ItemsSource is cleared first because WPF does not allow Items.Clear while
            // ItemsSource is set.
            lvGroup.ItemsSource = null;
            lvGroup.Items.Clear();

            MCGroup grpSelected;

            grpSelected = MCGroupContact.mDefault.SelectedItem as MCGroup;
            if (grpSelected != null)
            {
                lvGroup.ItemsSource = grpSelected.secGroup;

                // Re-assigning the stored value re-raises SelectedItemChanged after the refill; it
                // does not select that item in lvGroup.
                if (mSelectedItem != null) SelectedItem = mSelectedItem;

            }
            else
            {
                lvGroup.ItemsSource = SydaRixManager.mGroupManager.Groups;
            }
        }

        private void lvGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListViewItem item = lvGroup.ItemContainerGenerator.ContainerFromItem(lvGroup.SelectedItem) as ListViewItem;
            if (item != null) item.Focus();
            SelectedItem = lvGroup.SelectedItem;
        }

        public void SetSelected()
        {
            // An empty list is left alone. Otherwise, selecting index 0 fires
            // lvGroup_SelectionChanged, which updates SelectedItem.
            if (lvGroup.Items.Count < 1) return;
            lvGroup.SelectedIndex = 0;
        }

        public event EventHandler BackClick;

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            if (BackClick != null) BackClick(sender, null);
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (sender as TextBlock).Focus();
        }

        private void lvGroup_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            MCGroup mgItem;
            mgItem = lvGroup.SelectedItem as MCGroup;

            // Adds only when both the double-clicked item and the group selected in
            // MCGroupContact.mDefault are MCGroup instances; otherwise nothing happens.
            if (mgItem != null)
            {
                (MCGroupContact.mDefault.SelectedItem as MCGroup)?.AddSec(mgItem);
            }
            return;
        }

        private ObservableCollectionMC<Object> mRsoInitObjects;

        /// <summary>
        /// 主程序的对象
        /// </summary>
        private static class SydaRix
        {
            /// <summary>
            /// 聊天（会话管理）
            /// </summary>
            public static Object tcChat
            {
                get { return MCChatsMgr.Instance; }
            }
        }
    }
}
