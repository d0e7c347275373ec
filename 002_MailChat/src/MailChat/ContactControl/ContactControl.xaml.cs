/*
 * Hosts the contact page, with a selection pane (conContactSelect) and a detail area that has a
 * title label and a count label. When the pane raises SelectedItemChanged,
 * conContactSelect_SelectedItemChanged first detaches from the previous mail or group item. It
 * then checks the new item's runtime type to fill the header, and for departments and groups it
 * opens separate info windows. While a mail or group item stays selected, its PropertyChanged
 * keeps the count current after refreshes. Typing in the search box runs FilterItem, which filters
 * the pane's search results and builds a candidate list that depends on the selected item's kind.
 * Choosing a result or pressing Enter moves the selection and clears the box, and IsFilterProperty
 * is reset to false on each selection.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using MailChatControl;
using System.Windows.Media.Animation;

namespace MailChat
{
    /// <summary>
    /// ContactControl.xaml 的交互逻辑
    /// </summary>
    public partial class ContactControl : UserControlMC
    {
        /// <summary>
        /// Typed references to the current selection; ClearPropertyChanged nulls all of them before
        /// each new selection, and the selection handler then sets only the ones whose type
        /// matches.
        /// </summary>
        ContactInfoControl mStaffInfo;
        DepartmentInfoControl mDepartmentInfo;
        GroupInfoControl mGroupInfo;
        MailChatControl.MCGroup mGroup;
        MailChatControl.MCMail mMail;
        bool mIsFilter;
        public ContactControl()
        {
            InitializeComponent();
            MCPersonalContactManage.Instance.GetContact();
            // The pane's search results control is kept so that FilterItem can filter it and its
            // SelectedContactChanged can move the selection here.
            mFilterChat = conContactSelect.FilterContactControl;
            mFilterChat.SelectedContactChanged += MFilterChat_SelectedContactChanged;
        }
        private void btnAddChat_Click(object sender, RoutedEventArgs e)
        {
            // A chat can only be started once something is selected.
            if (conContactSelect.SelectedItem == null)
            {
                return;
            }
            // At most one LaunchGroupChatWindow is opened from here: an existing one is brought to
            // the front instead of opening a second.
            foreach (Window w in Application.Current.Windows)
            {
                if (w is LaunchGroupChatWindow)
                {
                    w.Activate();
                    return;
                }
            }
            LaunchGroupChatWindow lgcw = new LaunchGroupChatWindow();
            // Owned by the host window, so it stays above it and minimizes with it; it is
            // registered with UWindowsManagement before it is shown.
            lgcw.Owner = this.WindowForm;
            MCUtility.UWindowsManagement.AddWindow(lgcw);
            lgcw.Show();
        }


        private void Border_MouseMove(object sender, MouseEventArgs e)
        {
            Border bd = sender as Border;
            if (bd != null)
            {
                // Dragging the border with the left button held moves the whole host window, so
                // the border acts as a title bar.
                if (Mouse.LeftButton == MouseButtonState.Pressed)
                    MCUtility.UWindowsManagement.DragMove(this.WindowForm);
            }

        }
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A double-click toggles the size: a maximized main form is restored, and in any other
            // state MaxRestoreForm is called.
            if (e.ClickCount == 2)
            {
                if (this.MainForm.WindowState == WindowState.Maximized)
                {
                    this.MainForm.Restore();
                }
                else
                {
                    MaxRestoreForm();
                }
            }
        }

        /// <summary>
        /// Subscribed only while a mail item is selected, it keeps the header in step with that
        /// item. On "Contacts" the title switches by CurrentShowType and the count is reread; after
        /// a successful refresh only the count is reread; a change of user or mail services drops
        /// the selection; a new default account becomes the selection.
        /// </summary>
        private void mMail_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Contacts")
            {
                //切换到联系人邮箱显示“联系人”，否则“邮箱”
                lblTitle.Text = mMail.CurrentShowType == "Contacts" ? "联系人" : "邮箱";
                lblNumber.Text = string.Format("({0})", mMail.PagerCollection.DataCount);
            }
            else if (e.PropertyName == "IsRefreshSuccess" && mMail.IsRefreshSuccess)
            {
                lblNumber.Text = string.Format("({0})", mMail.PagerCollection.DataCount);
            }
            else if (e.PropertyName == "CurrentUser" || e.PropertyName == "MailServices")
            {
                // Assigning SelectedItem raises SelectedItemChanged at once, and that handler
                // calls ClearPropertyChanged, which unsubscribes this handler.
                conContactSelect.SelectedItem = null;
            }
            else if (e.PropertyName == "DefaultMailAccount")
            {
                conContactSelect.SelectedItem = mMail.DefaultMailAccount;
            }
        }

        /// <summary>
        /// Does the same for a selected chat group: the title is fixed to chat and the count comes
        /// from the group's pager, so a refresh that loads 30 groups shows "(30)".
        /// </summary>
        private void mGroup_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Groups")
            {
                lblTitle.Text = "聊天";
                lblNumber.Text = string.Format("({0})", mGroup.PagerCollection.DataCount);
            }
            else if (e.PropertyName == "IsRefreshSuccess" && mGroup.IsRefreshSuccess)
            {
                lblNumber.Text = string.Format("({0})", mGroup.PagerCollection.DataCount);
            }
            else if (e.PropertyName == "CurrentUser" || e.PropertyName == "MailServices")
            {
                conContactSelect.SelectedItem = null;
            }
        }

        /// <summary>
        /// Detaches from the previous mail or group so that their events stop rewriting this
        /// header, then forgets every typed reference. It must run before the new selection
        /// subscribes; otherwise selecting the same mail item again would attach its handler twice.
        /// </summary>
        private void ClearPropertyChanged()
        {
            if (mMail != null)
            {
                mMail.PropertyChanged -= mMail_PropertyChanged;
            }
            if (mGroup != null)
            {
                mGroup.PropertyChanged -= mGroup_PropertyChanged;
            }
            mStaffInfo = null;
            mDepartmentInfo = null;
            mGroupInfo = null;
            mGroup = null;
            mMail = null;
        }

        /// <summary>
        /// Runs on every SelectedItem assignment, including null and repeats of the same item,
        /// because the pane's setter always raises the event.
        /// </summary>
        private void conContactSelect_SelectedItemChanged(object sender, EventArgs e)
        {
            //每次选中一个联系人，取消过滤弹窗
            SetValue(IsFilterProperty, false);

            ClearPropertyChanged();

            // With nothing selected, the detail grid is hidden and the placeholder is shown; the
            // header labels keep their previous text.
            if (conContactSelect.SelectedItem == null)
            {
                grMain.Visibility = System.Windows.Visibility.Hidden;
                bdNoSelected.Visibility = System.Windows.Visibility.Visible;
                return;
            }
            else
            {
                grMain.Visibility = System.Windows.Visibility.Visible;
                bdNoSelected.Visibility = System.Windows.Visibility.Collapsed;
            }
            //详情：职员、邮箱显示在右侧，部门、群打开各自的信息窗口
            ccInfo.Content = conContactSelect.SelectedItem;
            if (conContactSelect.SelectedItem is MCDepartment)
            {
                // A department opens its own window, and that window's DepartmentInfoControl is
                // kept in mDepartmentInfo, where FilterItem later reads the department's members.
                DepartmentInfoWindow difWindow = new DepartmentInfoWindow((MCDepartment)conContactSelect.SelectedItem);
                mDepartmentInfo = (DepartmentInfoControl)difWindow.Content;
                difWindow.Show();
            }
            else if (conContactSelect.SelectedItem is MailChatControl.MCGroup)
            {
                MailChatControl.MCGroup mcgSelected = (MailChatControl.MCGroup)conContactSelect.SelectedItem;
                // The group window gets a new GroupInfoControl bound to the group; no reference to
                // it is kept here.
                new GroupInfoWindows() { GroupName = mcgSelected.McName, Content = new GroupInfoControl() { Group = mcgSelected } }.Show();
            }
            #region 显示联系人名称
            // The blocks below are separate checks, not else-if, so each block that matches the
            // runtime type overwrites lblTitle and lblNumber; an MCGroup, for example, both opens
            // its window above and sets the chat header further down.
            ContactInfoControl contactInfo = conContactSelect.SelectedItem as ContactInfoControl;
            if (contactInfo != null)
            {
                // Passes the contact view's back action on to this control's BackClickProperty.
                this.SetValue(UserControlMC.BackClickProperty, contactInfo.BackClick);
                mStaffInfo = contactInfo;
                //主板显示成员数
                lblNumber.Text = "";
                //主板显示标题
                lblTitle.Text = mStaffInfo.Title;
            }
            #endregion
            #region 部门文件夹
            DepartmentInfoControl depInfo = conContactSelect.SelectedItem as DepartmentInfoControl;
            // The header shows the department's DataCount; e.g. 7 members give "(7)".
            if (depInfo != null)
            {
                //部门信息
                mDepartmentInfo = depInfo;

                //主板显示成员数
                lblNumber.Text = string.Format("({0})", mDepartmentInfo.DataCount);
                //主板显示标题
                lblTitle.Text = mDepartmentInfo.Title;
            }
            #endregion
            #region 群组文件夹
            GroupInfoControl groupInfo = conContactSelect.SelectedItem as GroupInfoControl;
            if (groupInfo != null)
            {
                mGroupInfo = groupInfo;

                //主板显示成员数
                lblNumber.Text = string.Format("({0})", mGroupInfo.DataCount);
                //主板显示标题
                lblTitle.Text = mGroupInfo.Title;
            }
            #endregion
            #region 邮箱控制
            // A mail item is the only kind whose header keeps following changes through
            // mMail_PropertyChanged.
            MailChatControl.MCMail mcmMail = conContactSelect.SelectedItem as MailChatControl.MCMail;
            if (mcmMail != null)
            {
                mMail = mcmMail;
                // Subscribed here and removed by ClearPropertyChanged on the next selection.
                mMail.PropertyChanged += mMail_PropertyChanged;

                // For example, a CurrentShowType of "Contacts" with a DataCount of 12 shows the
                // contacts title and "(12)"; any other show type shows the mailbox title.
                lblTitle.Text = mMail.CurrentShowType == "Contacts" ? "联系人" : "邮箱";
                lblNumber.Text = string.Format("({0})", mMail.PagerCollection.DataCount);
            }
            #endregion
            #region 群聊控制
            MailChatControl.MCGroup mcmGroup = conContactSelect.SelectedItem as MailChatControl.MCGroup;
            if (mcmGroup != null)
            {
                mGroup = mcmGroup;
                // Subscribed here and removed by ClearPropertyChanged on the next selection.
                mGroup.PropertyChanged += mGroup_PropertyChanged;

                lblTitle.Text = "聊天";
                lblNumber.Text = string.Format("({0})", mGroup.PagerCollection.DataCount);
            }
            #endregion

        }



        #region 过滤器
        /// <summary>
        /// 是否显示过滤器
        /// </summary>
        public bool IsFilter
        {
            get
            {
                // The value lives in IsFilterProperty, and this class changes it through SetValue.
                return (bool)GetValue(IsFilterProperty);
            }
            set
            {

            }
        }

        /// <summary>
        /// Each change of the search text reruns the filter and then opens the filter popup, even
        /// when the text is empty.
        /// </summary>
        private void txtFilter_Filter(object sender, FilterEventArgs e)
        {
            FilterItem(e.FilterText);
            //启动显示过滤器
            SetValue(IsFilterProperty, true);
        }
        /// <summary>
        /// 过滤数据
        /// </summary>
        /// <param name="strFilter"></param>
        private void FilterItem(string strFilter)
        {
            // The search results control is filtered first, on every call, whatever is selected.
            mFilterChat.Filter(strFilter);
            // When the text is empty or nothing is selected, GetFilterItem gets the text with no
            // candidate list.
            if (strFilter.Length == 0 || conContactSelect.SelectedItem == null)
            {
                FilterModel.GetFilterItem(strFilter, null);
                return;
            }

            #region 成员
            // The locals in this method reuse the names of the fields. The department branch
            // therefore reads the field through this.mDepartmentInfo, which was set when the
            // department was selected.
            MailChatControl.MCStaffInfo mStaffInfo = conContactSelect.SelectedItem as MailChatControl.MCStaffInfo;
            if (mStaffInfo != null)
            {
                // With a staff member selected, the search covers all company staff. Each of the
                // name, Chinese name, initials, pinyin, mail, mobile and phone fields is
                // lowercased, and a person is kept if any field contains strFilter.
                ObservableCollection<MailChatControl.MCStaffInfo> Items = new ObservableCollection<MailChatControl.MCStaffInfo>(from MailChatControl.MCStaffInfo p in MCCompany.Instance.AllStaff()
                                                                                                                                 where p.Name.ToLower().Contains(strFilter) || p.HanZiName.ToLower().Contains(strFilter)
                                                                                                                                 || p.HanZiInitial.ToLower().Contains(strFilter) || p.PingYin.ToLower().Contains(strFilter)
                                                                                                                                 || p.MailAddress.ToLower().Contains(strFilter) || p.Mobile.ToLower().Contains(strFilter)
                                                                                                                                 || p.WorkMobile.ToLower().Contains(strFilter) || p.Telephone.ToLower().Contains(strFilter)
                                                                                                                                 || p.WorkTelephone.ToLower().Contains(strFilter)
                                                                                             select p);
                FilterModel.GetFilterItem(strFilter, Items);
                return;
            }
            #endregion
            #region 部门
            MailChatControl.MCDepartment mDepartmentInfo = conContactSelect.SelectedItem as MailChatControl.MCDepartment;
            if (mDepartmentInfo != null)
            {
                // With a department selected, only that department's staff are searched, across
                // the same fields as above, and the matching MCStaffInfo objects become the list.
                ObservableCollection<MailChatControl.MCStaffInfo> Items = new ObservableCollection<MailChatControl.MCStaffInfo>(from p in this.mDepartmentInfo.MCDepartmentItem
                                                                                                                                 where p.mStaffInfo.Name.ToLower().Contains(strFilter) || p.mStaffInfo.HanZiName.ToLower().Contains(strFilter)
                                                                                                                                 || p.mStaffInfo.HanZiInitial.ToLower().Contains(strFilter) || p.mStaffInfo.PingYin.ToLower().Contains(strFilter)
                                                                                                                                 || p.mStaffInfo.MailAddress.ToLower().Contains(strFilter) || p.mStaffInfo.Mobile.ToLower().Contains(strFilter)
                                                                                                                                 || p.mStaffInfo.WorkMobile.ToLower().Contains(strFilter) || p.mStaffInfo.Telephone.ToLower().Contains(strFilter)
                                                                                                                                 || p.mStaffInfo.WorkTelephone.ToLower().Contains(strFilter)
                                                                                             select p.mStaffInfo);
                FilterModel.GetFilterItem(strFilter, Items);
                return;
            }
            #endregion
            #region 群组
            MailChatControl.MCGroup mGroupInfo = conContactSelect.SelectedItem as MailChatControl.MCGroup;
            if (mGroupInfo != null)
            {
                // A selected group produces no candidate list; only the search results filtered
                // above change.
                return;
            }
            #endregion
            #region 邮箱
            MailChatControl.MCContactMailManage mMail = conContactSelect.SelectedItem as MailChatControl.MCContactMailManage;
            // If the selected item matches none of the types checked here, GetFilterItem is not
            // called at all.
            if (mMail != null)
            {
                // The message manager's mail contacts are searched by nickname, Chinese name,
                // initials, pinyin and address.
                ObservableCollection<MailChatControl.MCContactMailManage> Items = new ObservableCollection<MailChatControl.MCContactMailManage>(from MailChatControl.MCContactMailManage p in MailChatMessageManage.Instance.MailContact
                                                                                                                                                where p.NickName.ToLower().Contains(strFilter) || p.HanZiName.ToLower().Contains(strFilter)
                                                                                                                                                || p.HanZiInitial.ToLower().Contains(strFilter) || p.PingYin.ToLower().Contains(strFilter)
                                                                                                                                                || p.MailAddress.ToLower().Contains(strFilter)
                                                                                                select p);
                FilterModel.GetFilterItem(strFilter, Items);
                return;
            }
            #endregion

        }
        #endregion

        /// <summary>
        /// The pane's FilterContactControl, captured in the constructor.
        /// </summary>
        FilterContactControl mFilterChat;
        /// <summary>
        /// 过滤选中事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MFilterChat_SelectedContactChanged(object sender, EventArgs e)
        {
            // The search box items are searched for a ContactInfoControl whose Title equals the
            // results control's Name; the first match is marked and selected. If the results
            // control also has a SelectedContact, that contact wins because it is assigned last,
            // and the selection handler then runs twice.
            if (mFilterChat != null)
            {
                foreach (var vm in this.txtFilter.Items)
                {
                    ContactInfoControl mStaffInfo = vm as ContactInfoControl;
                    if (mStaffInfo != null)
                    {
                        if (mStaffInfo.Title == mFilterChat.Name)
                        {
                            mStaffInfo.IsSelected = true;
                            this.conContactSelect.SelectedItem = vm;
                            break;
                        }
                    }
                }
                if (mFilterChat.SelectedContact != null)
                {
                    this.conContactSelect.SelectedItem = mFilterChat.SelectedContact;
                }
                // Closes the popup and empties both the typed text and the selected filter text.
                SetValue(IsFilterProperty, false);

                this.txtFilter.txtInput.Text = "";
                this.txtFilter.txtInput.SelectedFilterText = "";
            }
        }
        /// <summary>
        /// 搜索框回车键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtFilter_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter does the same Title lookup as choosing a result, but without the
            // SelectedContact fallback. e.Handled is set only when a match is found, so otherwise
            // the key still reaches the search box. Other keys pass through untouched.
            if (e.Key == Key.Enter)
            {
                if (mFilterChat != null)
                {
                    foreach (var vm in this.txtFilter.Items)
                    {
                        ContactInfoControl mStaffInfo = vm as ContactInfoControl;
                        if (mStaffInfo != null)
                        {
                            if (mStaffInfo.Title == mFilterChat.Name)
                            {
                                mStaffInfo.IsSelected = true;
                                this.conContactSelect.SelectedItem = vm;
                                e.Handled = true;
                                break;
                            }
                        }
                    }
                    // The popup closes and the box is emptied even when nothing matched.
                    SetValue(IsFilterProperty, false);

                    this.txtFilter.txtInput.Text = "";
                    this.txtFilter.txtInput.SelectedFilterText = "";
                }
                return;
            }
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        #region 服务提供的方法
        /// <summary>
        /// 开始搜索，聚焦到搜索框
        /// </summary>
        public void StartSearch()
        {
            this.txtFilter.txtInput.Focus();
        }
        /// <summary>
        /// 预览文本框点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtFilter_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A click into the search box while this control is visible closes the filter popup;
            // typing opens it again through txtFilter_Filter.
            if (Visibility == System.Windows.Visibility.Visible)
            {
                //隐藏搜索框
                SetValue(IsFilterProperty, false);
            }
        }

        /// <summary>
        /// Jumps to an organization entry from outside. The pane first shows and highlights the
        /// entry, then assigning SelectedItem runs the selection handler, and the header it sets
        /// may then be overwritten below.
        /// </summary>
        public void SelectedEISContact(MailChatControl.EISContactTreeViewItem eisItem)
        {
            conContactSelect.SelectedEISContact(eisItem);
            conContactSelect.SelectedItem = eisItem;

            // 如果人名后有群数量，则为群，否则为人。
            if (eisItem.TempCustomProperty != null)
            {
                int count;
                // If TempCustomProperty parses as an integer, the entry counts as a group: e.g.
                // "8" shows the group title and "(8)". Any other non-null value counts as a
                // contact, and a null value keeps the header from the selection handler.
                bool bol = int.TryParse(eisItem.TempCustomProperty.ToString(), out count);
                if (bol)
                {
                    // 群聊
                    lblTitle.Text = "群";
                    lblNumber.Text = string.Format("({0})", count);
                }
                else
                {
                    // 联系人
                    lblTitle.Text = "联系人";
                    // The contact count is the child count of the first entry in the first list of
                    // the organization tree. This relies on the tree's first item being a ListBox
                    // whose first item is an EISContactTreeViewItem, and the casts throw
                    // otherwise.
                    ListBox lb = (ListBox)conContactSelect.conEIS.tvTreeView.Items.GetItemAt(0);
                    EISContactTreeViewItem fist = (EISContactTreeViewItem)lb.Items.GetItemAt(0);
                    lblNumber.Text = string.Format("({0})", fist.Items.Count);
                }
            }
        }

        public void SelectedMail(MailChatControl.MCMail mcmMail)
        {
            // The pane shows the mail first; selecting it then subscribes mMail_PropertyChanged so
            // the header follows the mail's later changes.
            conContactSelect.SelectedMail(mcmMail);
            conContactSelect.SelectedItem = mcmMail;
        }

        #endregion


        /// <summary>
        /// 窗口加载触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //窗口加载完成后将mIsFilter取消，忽略设IsFilter时引起的事件
            mIsFilter = false;
        }

        /// <summary>
        /// Defaults to false. Typing in the search box sets it to true, and any selection, result
        /// pick, Enter or click into the box sets it back to false.
        /// </summary>
        public static readonly DependencyProperty IsFilterProperty = DependencyProperty.Register("IsFilter", typeof(bool), typeof(ContactControl), new PropertyMetadata(false));
    }
}
