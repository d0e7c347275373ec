/*
 * Shows the contact tree (tvTreeView) with an A–Z index (tvAZ, conAZ), tracks which tree item is
 * selected, and lets the user tick staff, departments or the whole company into a checked-mail
 * list held by MCMailChecked.Instance. On load it subscribes to property changes on
 * MCCompany.Default and UGlobalVariable and to that checked list. A change of ShowContactsType
 * clears second-level selections; for time-sorted display it also hides the group and A–Z rows and
 * restyles and expands the top-level tree containers. Double-click, menu and notice handlers all
 * reload the tree through RefreshEisContact, which fetches contacts for the current user's EIS
 * code and rebinds the tree. Public locate methods expand tree levels until the wanted item's
 * container exists, then focus it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using MailChatControl;
using System.Windows.Threading;

namespace MailChat
{
    /// <summary>
    /// EISContactControl.xaml 的交互逻辑
    /// </summary>
    public partial class EISContactControl : UserControlMC
    {
        /// <summary>
        /// Data item last selected in the tree. Tree selection and tvi_Selected set it,
        /// SelectedTreeViewItem(null) clears it, and SelectedItem and OnSelectedItemChanged read
        /// it.
        /// </summary>
        object mSelectedItem;

        /// <summary>
        /// The getter returns mSelectedItem and the setter ignores the value, so the selection
        /// changes only through the tree or SelectedTreeViewItem.
        /// </summary>
        public object SelectedItem
        {
            get { return mSelectedItem; }
            set { }
        }
        public event EventHandler SelectedItemChanged;
        /// <summary>
        /// Raises the event only when there is at least one subscriber and a non-null selection, so
        /// clearing the selection notifies no one. The sender is null, so handlers must read
        /// SelectedItem instead.
        /// </summary>
        public void OnSelectedItemChanged()
        {
            if (SelectedItemChanged != null && mSelectedItem != null)
                SelectedItemChanged(null, new EventArgs());
        }

        ScrollViewer mEISScrollViewer;
        public ScrollViewer EISScrollViewer
        {
            get { return mEISScrollViewer; }
        }
        public EISContactControl()
        {
            InitializeComponent();
        }

        #region 服务方法
        /// <summary>
        /// Collapses the group and A–Z rows to zero pixels and gives the tree row all remaining
        /// space (1*). RefreshContact applies the same layout for time-sorted display.
        /// </summary>
        public void HideTop()
        {
            rowGroup.Height = new GridLength(0, GridUnitType.Pixel);
            rowAZ.Height = new GridLength(0, GridUnitType.Pixel);
            rowTreeView.Height = new GridLength(1, GridUnitType.Star);
        }
        #endregion
        List<MailChatControl.MCMail> mPassMailContact = new List<MailChatControl.MCMail>();
        bool mToCheckedState;
        ScrollViewer mAZScrollViewer;
        /// <summary>
        /// Timer whose tick hides the A–Z letter overlay bdAZ and then stops itself, so each start
        /// produces a single hide.
        /// </summary>
        DispatcherTimer mShowTxtAZ;
        /// <summary>
        /// From here on, changes of ShowContactsType, CurrentUser, MailServices or the checked list
        /// reach the handlers below.
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();

            MailChatControl.MCCompany.Default.PropertyChanged += MCMailContactManage_PropertyChanged;
            MailChatControl.UGlobalVariable.PropertyChanged += MCCompany_PropertyChanged;
            AllCheckedMail.ListChanged += AllCheckedMail_ListChanged;
        }
        /// <summary>
        /// 联系人类型改变时刷新联系人数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MCMailContactManage_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only ShowContactsType triggers a refresh. SetSelected runs first, so second-level
            // items are unselected before the layout is reapplied.
            if (e.PropertyName == "ShowContactsType")
            {
                SetSelected();
                RefreshContact();
            }
        }
        private void MCCompany_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A user or mail-service change only clears second-level selections; the tree layout
            // is left as it is.
            if (e.PropertyName == "CurrentUser" || e.PropertyName == "MailServices")
            {
                SetSelected();
            }
        }

        private void RefreshContact()
        {
            ShowContactsType currentSCT;
            // The property change can arrive off the window's thread. In that case the value is
            // read by a synchronous Invoke on the console host's UI dispatcher, which blocks until
            // the UI thread returns it.
            if (this.WindowForm.CheckAccess())
            {
                currentSCT = MCCompany.Default.ShowContactsType;
            }
            else
            {
                currentSCT = (ShowContactsType)MCCompany.Default.IConsoleHost.UiDispatcher.Invoke((Func<ShowContactsType>)(() => MCCompany.Default.ShowContactsType));
            }
            // Only TimeSorted changes anything here; for any other display type the rows keep
            // whatever heights they already had.
            if (currentSCT == ShowContactsType.TimeSorted)
            {
                rowGroup.Height = new GridLength(0, GridUnitType.Pixel);
                rowAZ.Height = new GridLength(0, GridUnitType.Pixel);
                rowTreeView.Height = new GridLength(1, GridUnitType.Star);

                MergeAll(tvTreeView);
            }
        }

        /// <summary>
        /// Treeview选中联系人同步
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<Object> e)
        {
            // Reselecting the current item returns early, so SelectedItemChanged is not raised
            // twice for one item.
            if (mSelectedItem == e.NewValue)
            {
                return;
            }
            mSelectedItem = e.NewValue;

            // A real tree selection clears the A–Z index's selection; a null selection leaves it
            // untouched.
            if (mSelectedItem != null)
            {
                conAZ.DefaultSelectedNull();
            }
            OnSelectedItemChanged();
        }

        private void tvi_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void tvi_KeyDown(object sender, KeyEventArgs e)
        {
        }
        private void tvi_MouseEnter(object sender, MouseEventArgs e)
        {
        }
        private void tvi_MouseLeftButtonUp(object sender, MouseEventArgs e)
        {
        }
        private void imChecked_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Builds the mail list to toggle. A staff item gives its one mail, a department gives
            // its staff mails, and anything else (such as the company node, where both casts fail)
            // gives every company mail contact. If the item is already checked the whole list is
            // unchecked, otherwise it is checked.
            MailChatControl.EISContactTreeViewItem eisItem = (sender as FrameworkElement).DataContext as MailChatControl.EISContactTreeViewItem;
            MCStaff mcsStaff = eisItem as MCStaff;
            List<MCMail> listMail = mcsStaff != null ? new List<MCMail> { mcsStaff.Mail } : (eisItem as MCDepartment)?.GetStaffMail() ?? MCCompany.Instance.CompanyMailContact.ToList();
            if (eisItem.IsChecked) MCMailChecked.Instance.UncheckedMail(listMail); else MCMailChecked.Instance.CheckedMail(listMail);
            // Marks the click handled so it does not continue routing up to the tree item.
            e.Handled = true;
        }
        /// <summary>
        /// 折叠、展开树节点
        /// </summary>
        /// <param name="icControl"></param>
        private void MergeAll(ItemsControl icControl)
        {
            // Walks only the top-level items. Containers exist only for items WPF has already
            // generated, so items without a container are skipped. Containers are always taken
            // from tvTreeView's generator.
            ItemCollection ic = icControl.Items;
            if (ic != null)
            {
                List<MailChatControl.EISContactTreeViewItem> listItem = new List<MailChatControl.EISContactTreeViewItem>();
                for (int i = 0; i < ic.Count; i++)
                {
                    MailChatControl.EISContactTreeViewItem eisItem = ic.GetItemAt(i) as MailChatControl.EISContactTreeViewItem;
                    TreeViewItem tvi = null;
                    if (icControl is TreeView)
                    {
                        tvi = (TreeViewItem)tvTreeView.ItemContainerGenerator.ContainerFromItem(eisItem);
                    }
                    if (tvi != null)
                    {
                        // The container's Tag, and below the image type and checkbox Tag, all
                        // carry the item's EISTVIType name, giving each visual part the node's
                        // type as a string.
                        tvi.Tag = eisItem.EISTVIType.ToString();
                        StackPanel sp = tvi.Header as StackPanel;
                        if (sp != null)
                        {
                            if (sp.Parent != null)
                            {
                                Grid gr = sp.Parent as Grid;
                                if (gr != null)
                                {
                                    if (gr.Parent != null)
                                    {
                                        // The handler is registered with handledEventsToo set to
                                        // true, so it runs even after another handler marks the
                                        // mouse-down as handled. The type check is exact, so a
                                        // subclass of ToggleButton does not match.
                                        if (gr.Parent.GetType() == typeof(ToggleButton))
                                        {
                                            ToggleButton tb = (ToggleButton)gr.Parent;
                                            tb.AddHandler(ToggleButton.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(tvi_PreviewMouseLeftButtonDown), true);
                                        }
                                    }
                                }
                            }
                            // Children are matched by exact runtime type, so subclasses of
                            // ImageMC, TextBlock or CheckBox are ignored.
                            for (int j = 0; j < sp.Children.Count; j++)
                            {
                                if (sp.Children[j].GetType() == typeof(ImageMC))
                                {
                                    ImageMC im = sp.Children[j] as ImageMC;
                                    if (im != null)
                                    {
                                        im.SetValue(ImageMC.ImageTypeProperty, new IMEnum(eisItem.EISTVIType.ToString()));
                                    }
                                }
                                else if (sp.Children[j].GetType() == typeof(TextBlock))
                                {
                                    TextBlock lbl = sp.Children[j] as TextBlock;
                                    if (lbl != null)
                                    {
                                        // The tooltip copies the text as it is at this moment;
                                        // later changes to the text do not update it.
                                        lbl.ToolTip = lbl.Text;
                                    }
                                }
                                else if (sp.Children[j].GetType() == typeof(CheckBox))
                                {
                                    CheckBox ck = sp.Children[j] as CheckBox;
                                    if (ck != null)
                                    {
                                        ck.SetValue(CheckBox.TagProperty, eisItem.EISTVIType.ToString());
                                    }
                                }
                            }
                            // Only items whose header is a StackPanel are collected for expansion.
                            listItem.Add(eisItem);
                        }
                    }
                }
                if (listItem.Count > 0)
                {
                    ExpandedTreeViewItem(icControl, listItem);
                }
            }
        }
        /// <summary>
        /// 折叠、展开树节点
        /// </summary>
        /// <param name="icControl"></param>
        /// <param name="listItem"></param>
        private void ExpandedTreeViewItem(ItemsControl icControl, List<MailChatControl.EISContactTreeViewItem> listItem)
        {
            // Only Newbody, Contact and Favourate nodes are expanded; nodes of other types keep
            // their current expansion state.
            List<MailChatControl.EISContactTreeViewItem> tmpItem = listItem.FindAll(item => item.EISTVIType == MailChatControl.EISTVIType.Newbody || item.EISTVIType == MailChatControl.EISTVIType.Contact || item.EISTVIType == MailChatControl.EISTVIType.Favourate);
            if (tmpItem != null)
            {
                foreach (var tvi in tmpItem)
                {
                    if (icControl is TreeView)
                    {
                        TreeViewItem tv = (TreeViewItem)tvTreeView.ItemContainerGenerator.ContainerFromItem(tvi);
                        if (tv != null)
                        {
                            tv.IsExpanded = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 选中一个联系人 by eisItem 服务方法
        /// </summary>
        /// <param name="eisItem"></param>
        public void SelectedTreeViewItem(MailChatControl.EISContactTreeViewItem eisItem)
        {
            // Passing null clears both the A–Z selection and mSelectedItem and reapplies the
            // layout. No SelectedItemChanged is raised.
            if (eisItem == null)
            {
                conAZ.DefaultSelectedNull();

                mSelectedItem = null;
                this.RefreshContact();
                return;
            }

            ItemCollection ic = tvTreeView.Items;
            if (ic != null)
            {
                if (ic.Count > 0)
                {
                    // Expanding the first top-level container lets its children get containers
                    // before the search. The method does nothing if the tree is empty or that
                    // container has not been generated yet.
                    TreeViewItem tvi = tvTreeView.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;
                    if (tvi != null)
                    {
                        tvi.IsExpanded = true;
                        TreeViewItem tv = FindContainer(tvTreeView, eisItem);
                        if (tv != null)
                        {
                            // Focusing a TreeViewItem makes WPF select it, which raises the tree's
                            // selection change and updates mSelectedItem.
                            tv.Focus();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 树中该项的节点（逐级展开下级查找）
        /// </summary>
        private TreeViewItem FindContainer(ItemsControl parent, object item)
        {
            // UpdateLayout forces containers to be generated for levels that were just expanded;
            // without it, ContainerFromItem returns null for their children. The search is
            // depth-first and recursive.
            parent.UpdateLayout();
            TreeViewItem found = parent.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
            if (found != null) return found;
            foreach (object child in parent.Items)
            {
                TreeViewItem childTvi = parent.ItemContainerGenerator.ContainerFromItem(child) as TreeViewItem;
                if (childTvi == null || childTvi.Items.Count == 0) continue;
                // Each branch is expanded only while it is searched, and its old state is restored
                // if the item is not under it. For example, with company > A > B and the target
                // inside B, A and B stay expanded, while sibling branches tried earlier collapse
                // back.
                bool wasExpanded = childTvi.IsExpanded;
                childTvi.IsExpanded = true;
                found = FindContainer(childTvi, item);
                if (found != null) return found;
                childTvi.IsExpanded = wasExpanded;
            }
            return null;
        }
        /// <summary>
        /// 树选择联系人
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvi_Selected(object sender, RoutedEventArgs e)
        {
            // Sets mSelectedItem directly, without the duplicate check or SelectedItemChanged.
            // Marking the routed Selected event handled stops it from bubbling to ancestor items
            // that use the same handler and would overwrite the selection with their own data.
            TreeViewItem tvi = sender as TreeViewItem;
            if (tvi != null)
            {
                mSelectedItem = tvi.DataContext;
                tvi.BringIntoView();
                e.Handled = true;
                this.RefreshContact();
            }
        }
        /// <summary>
        /// 设置选中
        /// </summary>
        public void SetSelected()
        {
            // Clears IsSelected only on second-level items; top-level and deeper items are not
            // touched. The foreach casts throw InvalidCastException if an item is not an
            // EISContactTreeViewItem.
            foreach (MailChatControl.EISContactTreeViewItem item in tvTreeView.Items)
            {
                foreach (MailChatControl.EISContactTreeViewItem itemCmp in item.Items)
                {
                    itemCmp.SetValue(MailChatControl.EISContactTreeViewItem.IsSelectedProperty, false);
                }
            }
        }

        public ScrollViewer AZScrollViewer
        {
            get { return mAZScrollViewer; }
        }
        /// <summary>
        /// 树上下键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvTreeView_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter is swallowed; every other key reaches the tree's default handling.
            if (e.Key == Key.Enter)
            {
                e.Handled = true;
            }
        }

        private void AZScrollView_SelectedAZChanged(object sender, EventArgs e)
        {
            // Shows the letter conAZ reports in lblAZ, then scrolls tvAZ to that letter's group.
            lblAZ.Text = (string)conAZ.GetValue(AZScrollView.SelectedAZProperty);
            ShowTxtAZ((string)conAZ.GetValue(AZScrollView.SelectedAZProperty));
        }
        private void ShowTxtAZ(string strAZ)
        {
            // An empty letter returns before the overlay is shown.
            if (strAZ == "")
            {
                return;
            }
            bdAZ.Visibility = System.Windows.Visibility.Visible;
            int selIndex = 0;
            // Compares each container's TreeItemAZ with the letter and stops at the first match.
            // For letters A, B, C and the input "C", selIndex becomes 2. If nothing matches,
            // selIndex stays 0 and the first item is brought into view.
            for (int i = 0; i < tvAZ.Items.Count; i++)
            {
                if (((MailChatControl.EISContactTreeViewItem)tvAZ.ItemContainerGenerator.ContainerFromIndex(i).GetValue(TreeViewItem.DataContextProperty)).TreeItemAZ == strAZ)
                {
                    selIndex = i;
                    break;
                }
            }
            TreeViewItem selItem = tvAZ.ItemContainerGenerator.ContainerFromIndex(selIndex) as TreeViewItem;
            if (selItem != null)
            {
                selItem.BringIntoView();
            }
        }



        /// <summary>
        /// Hides the overlay once and stops the timer, so it does not keep firing.
        /// </summary>
        private void MShowTimer_Tick(object sender, EventArgs e)
        {
            bdAZ.Visibility = System.Windows.Visibility.Collapsed;
            mShowTxtAZ.Stop();
        }

        private void tvAZ_MouseEnter(object sender, MouseEventArgs e)
        {
            // Requires bdAZ.DataContext to be an EISContactTreeViewItem. IsFaceAreaFocus stays
            // true while the pointer is over tvAZ and is reset on leave.
            ShowTxtAZ((bdAZ.DataContext as MailChatControl.EISContactTreeViewItem).TreeItemAZ);
            SetValue(IsFaceAreaFocusProperty, true);
        }

        private void tvAZ_MouseLeave(object sender, MouseEventArgs e)
        {
            bdAZ.Visibility = System.Windows.Visibility.Collapsed;
            SetValue(IsFaceAreaFocusProperty, false);
        }

        /// <summary>
        /// 返回上一级联系人界面
        /// </summary>
        public event EventHandler BackClick;
        private void btnBack_Click(object sender, EventArgs e)
        {
            // Copying the delegate to a local first means an unsubscribe between the check and the
            // call cannot leave a null to invoke.
            EventHandler handler = BackClick;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double click goes back; single clicks do nothing.
            if (e.ClickCount == 2)
            {
                btnBack_Click(sender, e);
            }
        }

        private void RefreshEisContact()
        {
            bool canNotify;
            // canNotify is true only when the cached user's AppPassword is empty. Only a user with
            // a password gets a reload; otherwise the control just reports no contacts.
            if (UGlobalVariable.CurrentCatchUser.AppPassword == "")
            {
                canNotify = true;
            }
            else
            {
                canNotify = false;
            }

            if (canNotify == false)
            {
                // Registration and login run first, with the company's mail contacts and the
                // cached user, before any contacts are fetched.
                MCConsole.RegisteAndLoginToEIS(MCCompany.Default.CompanyMailContact.ToList(), UGlobalVariable.CurrentCatchUser);

                gifLoading.Visibility = System.Windows.Visibility.Visible;
                EISContactManager eisManage = new EISContactManager();
                EISAdapter eisAdapter = new EISAdapter();
                // The contacts are keyed by the current user's EIS code. Without a code,
                // HasContact becomes false, but SetSelected below still runs.
                if (UGlobalVariable.CurrentUser.User_EISCode != null)
                {
                    // The order matters: fetch contacts, reset the EIS contacts, bind the tree to
                    // EISAccountItems, reset the time ordering, then merge local database data.
                    // Every step runs synchronously on the calling thread, between showing and
                    // hiding gifLoading.
                    eisManage.GetEisContacts(UGlobalVariable.CurrentUser.User_EISCode);
                    eisAdapter.ResetContactInEis();
                    tvTreeView.ItemsSource = MCEIS.UCurrentEIS.EISAccountItems;

                    eisAdapter.ResetContactByTime();

                    SetValue(HasContactProperty, true);
                    //获取本地数据库中的数据源插入DataBaseInfo的第二个子项
                    MCEIS.UCurrentEIS.RefreshLocalEIS();
                }
                else
                {
                    SetValue(HasContactProperty, false);
                }

                SetSelected();
                eisManage = null;
                gifLoading.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                SetValue(HasContactProperty, false);
            }
        }

        /// <summary>
        /// TreeView内的项双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tvi_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // This handler and the three below all reload the tree through RefreshEisContact and
            // ignore their arguments.
            RefreshEisContact();
        }
        private void TextBlock_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            RefreshEisContact();
        }
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            RefreshEisContact();
        }
        private void EISContact_Operation_Notice_Click(object sender, RoutedEventArgs e)
        {
            RefreshEisContact();
        }

        /// <summary>
        /// 设置所有checkbox是否选中
        /// </summary>
        /// <param name="isCheck"></param>
        public void SetAllItemCheckType(bool isCheck)
        {
        }

        private int test_child(MailChatControl.EISContactTreeViewItem item, MailChatControl.MCCheckedState ck_type)
        {
            // Returns 0 when children is null, though the loop walks Items. With ck_type Checked,
            // the first child decides and always gives 1. With Unchecked, Unchecked children are
            // skipped and the first Partly or Checked child gives 1. The result is 0 only if none
            // is found.
            if (item.children == null) return 0;
            foreach (MailChatControl.EISContactTreeViewItem c in item.Items)
            {
                if (ck_type == MailChatControl.MCCheckedState.Checked && c.CheckType == MailChatControl.MCCheckedState.Checked)
                {
                    return 1;
                }
                else if (ck_type == MailChatControl.MCCheckedState.Checked && c.CheckType == MailChatControl.MCCheckedState.Partly)
                {
                    return 1;
                }
                else if (ck_type == MailChatControl.MCCheckedState.Unchecked && c.CheckType == MailChatControl.MCCheckedState.Unchecked)
                {
                    continue;
                }
                else if (ck_type == MailChatControl.MCCheckedState.Unchecked && c.CheckType == MailChatControl.MCCheckedState.Partly)
                {
                    return 1;
                }
                else if (ck_type == MailChatControl.MCCheckedState.Unchecked && c.CheckType == MailChatControl.MCCheckedState.Checked)
                {
                    return 1;
                }
                else
                {
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// 鼠标在A–Z索引区
        /// </summary>
        public static readonly DependencyProperty IsFaceAreaFocusProperty = DependencyProperty.Register("IsFaceAreaFocus", typeof(bool), typeof(EISContactControl), new PropertyMetadata(false));

        /// <summary>
        /// 有通讯录
        /// </summary>
        public static readonly DependencyProperty HasContactProperty = DependencyProperty.Register("HasContact", typeof(bool), typeof(EISContactControl), new PropertyMetadata(false));

        #region 选择联系人（发通知）

        /// <summary>
        /// 所在的通讯录窗口
        /// </summary>
        public object EISWindow { get; set; }

        /// <summary>
        /// 可以选自己
        /// </summary>
        public bool IsContainSelf { get; set; }

        /// <summary>
        /// 勾选的邮箱
        /// </summary>
        public System.ComponentModel.BindingList<MCMail> AllCheckedMail
        {
            // Returns the singleton's list, so every instance of this control sees and changes the
            // same ticks.
            get { return MCMailChecked.Instance.AllCheckedMail; }
        }

        public event EventHandler AllCheckedMailChanged;
        public event EventHandler MailCheckedChanged;

        /// <summary>
        /// Any list change (add, remove or reset) raises MailCheckedChanged first and then
        /// AllCheckedMailChanged, both with this control as sender.
        /// </summary>
        private void AllCheckedMail_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            if (MailCheckedChanged != null)
            {
                MailCheckedChanged(this, EventArgs.Empty);
            }
            if (AllCheckedMailChanged != null)
            {
                AllCheckedMailChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 显示全部部门（展开公司）
        /// </summary>
        public void SelectAllDepartment()
        {
            // Passes the company node itself, so FindContainer locates and focuses it like any
            // other node.
            SelectedTreeViewItem(MCCompany.Instance);
        }

        /// <summary>
        /// 定位到第一个名称符合的部门
        /// </summary>
        public Visibility FilterItem(string strFilter)
        {
            // Uses only the first match of GetFilter with a limit of 1. When nothing matches, the
            // tree is left as it was, and Visible is returned in every case.
            MCDepartment mcdFound = MCCompany.Instance.GetFilter(strFilter, 1).FirstOrDefault();
            if (mcdFound != null)
            {
                SelectedTreeViewItem(mcdFound);
            }
            return Visibility.Visible;
        }

        /// <summary>
        /// 勾选部门的职员
        /// </summary>
        public void SelectedItemByTag(MCDepartment mcdDepartment)
        {
            // Only adds the department's staff mails to the shared checked list; no other ticks
            // are removed. A null department throws.
            MCMailChecked.Instance.CheckedMail(mcdDepartment.GetStaffMail());
        }

        /// <summary>
        /// 定位到部门
        /// </summary>
        public void LocationItemByTag(MCDepartment mcdDepartment)
        {
            // Same path as FilterItem without the search: expands levels until the department's
            // container exists, then focuses it.
            SelectedTreeViewItem(mcdDepartment);
        }

        #endregion
    }
}
