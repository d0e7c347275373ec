using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using MailChatControl;
using System.ComponentModel;

namespace MailChat
{
    /// <summary>
    /// GroupInfoControl.xaml 的交互逻辑
    /// </summary>
    public partial class GroupInfoControl : UserControlMC
    {
        private MCGroup mGroup = null;
        private bool mChatVisible = true;
        private bool blnOpen = false;
        //最小间隔
        double mMinInterval = 30;
        //左右间隔
        double mWarpLeftRightInterval = 10;
        //上下间隔
        double mWarpTopBottomInterval = 0;
        //每行间隔
        double mRowInterval = 15;
        //通讯记录控件宽度
        double mMailSimpleInfoWidth = 200;
        //通讯记录控件高度
        double mMailSimpleInfoHeight = 250;
        //显示行数
        int mShowPartRowCount = 2;
        //最大行数
        int mShowAllMaxRowCount = 6;
        //是否显示所有
        bool mShowAllMembers = false;
        Button mButtonRemove = null;
        Button mButtonAdd = null;
        Button mButtonAll = null;
        Button mAdminManageButton = null;
        /// <summary>
        /// 获取或设置当前群组
        /// </summary>
        public MCGroup Group
        {
            get
            {
                return mGroup;
            }
            set
            {
                if (value == null)
                {
                    if (this.mGroup != null)
                    {
                        RemoveOldDataContext(this.mGroup);
                        this.mGroup = null;
                        this.DataContext = null;
                    }
                }
                else
                {
                    if (value != mGroup)
                    {
                        MCGroup lastGroup = this.mGroup;
                        this.mGroup = null;

                        if (lastGroup != null)
                        {
                            RemoveOldDataContext(lastGroup);
                        }
                        this.mGroup = value;
                        RefreshDataContext();
                        SetNewDataContext();
                    }
                    else
                    {
                        RefreshDataContext();
                    }
                }
            }
        }
        /// <summary>
        /// 群成员数
        /// </summary>
        public int DataCount
        {
            get { return mGroup == null ? 0 : mGroup.MemberCount; }
        }
        /// <summary>
        /// 群名
        /// </summary>
        public string Title
        {
            get { return mGroup == null ? "" : mGroup.McName; }
        }
        /// <summary>
        /// 设置当前对话框的按钮是隐藏还是显示
        /// </summary>
        public bool ChatVisible
        {
            set
            {
                mChatVisible = value;
                if (!value)
                {
                    btnChat.Visibility = Visibility.Collapsed;

                    btnTransferGroup.Margin = new Thickness(34, -56, 0, 0);

                    btnDeleteLeave.Margin = new Thickness(214, -56, 0, 0);
                    btnBanned.Margin = new Thickness(124, -94, 0, 0);
                }
                else
                {
                    btnChat.Visibility = Visibility.Visible;

                    btnTransferGroup.Margin = new Thickness(34, -12, 0, 0);

                    btnDeleteLeave.Margin = new Thickness(214, -12, 0, 0);
                    btnBanned.Margin = new Thickness(124, -50, 0, 0);
                }
            }
        }

        public GroupInfoControl()
        {
            InitializeComponent();
            InitAdminManage();
        }

        public void RefresNotice()
        {
        }
        //打开群公告
        private void spOpenGroupNotice_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (mGroup == null)
            {
                return;
            }

            blnOpen = false;
            if (mGroup.IsAdmin)
            {
                string strNotice = "";
                if (EditInfoWindows.ShowEditInfoWindow(mGroup.Name, mGroup.Notice, 1000, 200, true, out strNotice))
                {
                    if (ShowRefused(MCGroupManage.Instance.GroupNotice(mGroup.Id, strNotice)))
                    {
                        return;
                    }
                    if (string.IsNullOrEmpty(strNotice))
                    {
                        rtbGroupNotice.Document = null;
                        grOpenCloseGroupNotice.Visibility = Visibility.Collapsed;
                        tbNoGroupNotice.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        rtbGroupNotice.SetMSGDocument(null, strNotice);
                        rtbGroupNotice.Visibility = Visibility.Visible;

                        grOpenCloseGroupNotice.Visibility = Visibility.Visible;
                        tbNoGroupNotice.Visibility = Visibility.Collapsed;
                    }
                    spOpenGroupNotice.Visibility = Visibility.Collapsed;
                    spCloseGroupNotice.Visibility = Visibility.Visible;
                    btnEditGroupNotice.Visibility = Visibility.Collapsed;
                }
                else
                {
                    spOpenGroupNotice.Visibility = Visibility.Visible;
                }
            }
            else
            {
                e.Handled = false;
            }
        }
        //关闭群公告
        private void spCloseGroupNotice_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (mGroup == null)
            {
                return;
            }
            rtbGroupNotice.SetMSGDocument(null, mGroup.Notice);
            rtbGroupNotice.Visibility = Visibility.Visible;
            spOpenGroupNotice.Visibility = Visibility.Visible;
            spCloseGroupNotice.Visibility = Visibility.Collapsed;
            if (mGroup.IsAdmin)
            {
                btnEditGroupNotice.Visibility = Visibility.Visible;
            }
        }
        //清空组成员信息
        public void ClearMembers()
        {
            wpMaillInfo.Children.Clear();
        }
        /// <summary>
        /// 刷新组成员
        /// </summary>
        public void RefreshMembers()
        {
            if (mShowAllMembers == false)
            {
                //如果不显示全部的话需要进行计算
                double m_Width = wpMaillInfo.ActualWidth;

                //计算一行可以放几个
                int m_ItemCountInRow = (int)((m_Width - mWarpLeftRightInterval * 2 + mRowInterval) / (mMailSimpleInfoWidth + mRowInterval));

                //计算间隔
                double m_MinInterval = (m_Width - mWarpLeftRightInterval * 2 - mMailSimpleInfoWidth * m_ItemCountInRow) / (m_ItemCountInRow - 1);
                if (m_MinInterval < mMinInterval)
                {
                    m_ItemCountInRow--;
                    m_MinInterval = (m_Width - mWarpLeftRightInterval * 2 - mMailSimpleInfoWidth * m_ItemCountInRow) / (m_ItemCountInRow - 1);
                }

                //计算左右边距
                mWarpLeftRightInterval = (m_Width - mMailSimpleInfoWidth * m_ItemCountInRow - m_MinInterval * (m_ItemCountInRow - 1)) / 2;

                //显示行数
                mShowPartRowCount = 2;

                //计算一共有几行
                int ml_RowCount = (int)((wpMaillInfo.Children.Count + 1) / m_ItemCountInRow);

                if (ml_RowCount * m_ItemCountInRow < wpMaillInfo.Children.Count + 1)
                {
                    ml_RowCount++;
                }
                double height = Math.Max(80, ml_RowCount * 50 + (ml_RowCount - 1) * mRowInterval);

                btnEditGroupNotice.Margin = new Thickness(0, height + 188, 0, 0);
                grOpenCloseGroupNotice.Margin = new Thickness(0, height + 208, 0, 0);
                rtbGroupNotice.Margin = new Thickness(0, height + 238, 0, 0);
                if (ml_RowCount < mShowPartRowCount)
                {
                    height = 90;
                    dbScrollviewer.Height = 90;

                    this.Margin = new Thickness(this.Margin.Left, this.Margin.Top, this.Margin.Right, 350 - 90);
                    dbScrollviewer.AllowDrop = false;
                }
                else
                {
                    dbScrollviewer.Height = 90;
                    this.Margin = new Thickness(this.Margin.Left, this.Margin.Top, this.Margin.Right, 350 - 90);
                    dbScrollviewer.AllowDrop = true;
                }
            }
        }

        private void MsicCountrol_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
        //管理员-全部设为管理员
        private void MAddAdmin_Click(object sender, RoutedEventArgs e)
        {
            foreach (MailSimpleInfo m in wpMaillInfo.Children)
            {
                m.IsSelected = true;
            }
            MCGroupManage.Instance.UpdateGroupAdmin(mGroup, mGroup.Members.Select(m => m.Email).ToList(), new List<string>());
            RefreshMembers();
        }
        //管理员-只保留创建者和自己
        private void MRemoveAdmin_Click(object sender, RoutedEventArgs e)
        {
            MCMail creator = this.mGroup.GetCreator();
            List<string> lst_Addr = new List<string>();
            foreach (MailSimpleInfo m in wpMaillInfo.Children)
            {
                if (m.CurrentMail == creator)
                {
                    m.IsSelected = true;
                }
                else if (m.CurrentMail.Address == MCAccount.GetDefaultAccountId())
                {
                    m.IsSelected = true;
                    lst_Addr.Add(m.CurrentMail.Address);
                }
                else
                {
                    m.IsSelected = false;
                }
            }
            MCGroupManage.Instance.UpdateGroupAdmin(mGroup, lst_Addr, mGroup.GroupAdmins.Select(m => m.Email).Except(lst_Addr).Where(m => m != mGroup.Creator).ToList());
            RefreshMembers();
        }
        //AT管理员
        private void MAt_Click(object sender, RoutedEventArgs e)
        {
            foreach (MailSimpleInfo m in wpMaillInfo.Children)
            {
                m.IsSelected = mGroup.UserIsAdmin(m.CurrentMail);
            }
            RefreshMembers();
        }
        //初始化删除按钮的右键菜单
        private void InitRemove()
        {
        }
        //初始化添加按钮的右键菜单
        private void InitAdd()
        {
        }
        //初始化选择按钮的右键菜单
        private void InitAll()
        {
        }
        private void InitAdminManage()
        {
            mAdminManageButton = btnAdminManage;
        }
        //右键菜单-解除/免去管理员
        private void MAdminManageButton_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is MenuItem))
                return;
            MCMail mcmMail = ((sender as MenuItem).Tag as MailSimpleInfo).CurrentMail;
            if (mGroup.UserIsAdmin(mcmMail))
            {
                ShowRefused(MCGroupManage.Instance.SetGroupAdmin(mGroup, mcmMail, true));
            }
            else
            {
                ShowRefused(MCGroupManage.Instance.SetGroupAdmin(mGroup, mcmMail));
            }
        }
        //选择按钮-邀请组成员
        private void BtnAll_Click(object sender, RoutedEventArgs e)
        {
            BtnAdd_Click(sender, e);
        }
        //添加按钮-添加群成员
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (mGroup == null)
            {
                return;
            }
            MCGroup mcgGroup = mGroup;
            SydaRix.EmailAddressWindows.ShowSelectorWindow(this.GetTopWindow(), delegate (object objSender, MyEventArgs args)
            {
                List<MCMail> listMail = args.Mails.Where(m => !mcgGroup.IsMember(m.Email)).ToList();
                if (listMail.Count == 0)
                {
                    return;
                }
                MCServerResult mcsrResult = MCGroupManage.Instance.GroupAddMembers(mcgGroup.Id, mcgGroup.Name, listMail);
                if (!mcsrResult.isSucceed)
                {
                    MessageBoxMC.ShowMessage(mcsrResult.msg, this.GetTopWindow());
                }
                Group = MCGroupManage.Instance.GetGroup(mcgGroup.Id) ?? mcgGroup;
            }, new List<MCMail>());
        }
        //删除按钮-删除群成员
        private void BtnRemove_Click(object sender, RoutedEventArgs e)
        {
            if (mGroup == null)
            {
                return;
            }
            RemoveMembersWindow.ShowRemove(GroupChat);
        }
        //解散-离开群
        private void btnDeleteLeave_Click(object sender, RoutedEventArgs e)
        {
            if (mGroup == null)
            {
                return;
            }
            bool blnDelete = mGroup.IsCreator;
            if (MessageBoxWindow.ShowMessage(this.GetTopWindow(), MCMessageBoxButtonManage.YesNo, blnDelete ? "确定要删除本群" : "确定要离开本群") != MCMessageBoxButton.Yes)
            {
                return;
            }
            MCServerResult mcsrResult = blnDelete ? MCGroupManage.Instance.DeleteChatGroup(mGroup.Id) : MCGroupManage.Instance.LeaveChatGroup(mGroup.Id);
            if (!mcsrResult.isSucceed)
            {
                MessageBoxMC.ShowMessage(mcsrResult.msg, this.GetTopWindow());
                return;
            }
            this.GetTopWindow().Close();
        }
        private void btnChat_Click(object sender, RoutedEventArgs e)
        {
            MCChatGroup mccChat = GroupChat;
            if (mccChat == null)
            {
                return;
            }
            ChatWindow mChatWindow = Application.Current.Windows.OfType<ChatWindow>().FirstOrDefault(delegate (ChatWindow ww)
            {
                return ww.Chat == mccChat && ww.IsMC;
            });
            if (mChatWindow == null)
            {
                new ChatWindow(new MCChat[] { mccChat }).Show();
            }
            else
            {
                mChatWindow.Focus();
            }
            this.GetTopWindow().Close();
        }
        private void MsicCountrol_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        protected override void RemoveOldDataContext(object objOld)
        {
            if (objOld == null || !(objOld is MCGroup))
            {
                return;
            }
            MCGroup gp = objOld as MCGroup;
            gp.PropertyChanged -= Group_PropertyChanged;
        }
        protected override void SetNewDataContext()
        {
            if (mGroup == null)
            {
                return;
            }
            MCGroup gp = mGroup as MCGroup;
            gp.PropertyChanged += Group_PropertyChanged;
            foreach (string strProperty in new[] { "IsAdmin", "Members", "Name", "Notice", "IsBanned", "OnlyAdminCanAdd", "OnlyInternal" })
            {
                Group_PropertyChanged(gp, new PropertyChangedEventArgs(strProperty));
            }
        }
        protected override void RefreshDataContext()
        {
            if (mGroup == null)
            {
                return;
            }
            MCGroup gp = mGroup as MCGroup;

            for (int i = 0; i < wpMaillInfo.Children.Count; ++i)
            {
                MailSimpleInfo m = wpMaillInfo.Children[i] as MailSimpleInfo;
                if (m.CurrentMail == null)
                {
                    for (int ii = wpMaillInfo.Children.Count - 1; ii >= 0; --ii)
                    {
                        wpMaillInfo.Children.RemoveAt(ii);
                    }
                }
            }
            this.DataContext = gp;
            for (int ii = 0; ii < wpMaillInfo.Children.Count; ++ii)
            {
                MailSimpleInfo m = wpMaillInfo.Children[ii] as MailSimpleInfo;
                MenuItem mi_AddAdmin = (m.ContextMenu.Items[0] as MenuItem);
                MenuItem mi_MRemoveAdmin = (m.ContextMenu.Items[1] as MenuItem);

                if (mGroup.IsAdmin)
                {
                    if (m.CurrentMail.Address == MCAccount.GetDefaultAccountId())
                    {
                        mi_MRemoveAdmin.IsEnabled = false;
                    }
                    else
                    {
                        mi_MRemoveAdmin.IsEnabled = true;
                    }
                    mi_AddAdmin.IsEnabled = true;

                    m.AddHandler(MailSimpleInfo.MouseLeftButtonUpEvent, new MouseButtonEventHandler(MsicCountrol_MouseLeftButtonUp), true);
                    m.AddHandler(MailSimpleInfo.MouseRightButtonDownEvent, new MouseButtonEventHandler(MsicCountrol_MouseRightButtonDown), true);
                    m.ContextMenu.Tag = m;
                }
                else
                {
                    mi_AddAdmin.IsEnabled = false;
                    mi_MRemoveAdmin.IsEnabled = false;

                    m.AddHandler(MailSimpleInfo.MouseLeftButtonUpEvent, new MouseButtonEventHandler(MsicCountrol_MouseLeftButtonUp), true);
                }
            }
        }
        private void Group_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => Group_PropertyChanged(sender, e)));
                return;
            }
            MCGroup m_Group = sender as MCGroup;
            switch (e.PropertyName)
            {
                case "IsAdmin"://管理员
                    if (mAdminManageButton != null)
                    {
                        mAdminManageButton.Visibility = m_Group.IsAdmin ? Visibility.Visible : Visibility.Hidden;
                    }
                    if (m_Group.IsAdmin)
                    {
                        btnEditGroupName.Visibility = Visibility.Visible;
                        btnEditGroupNotice.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        btnEditGroupName.Visibility = Visibility.Hidden;
                        btnEditGroupNotice.Visibility = Visibility.Hidden;
                    }
                    grGroupBanned.Visibility = m_Group.IsAdmin ? Visibility.Visible : Visibility.Hidden;
                    btnDeleteLeave.Visibility = m_Group.IsAdmin ? Visibility.Visible : Visibility.Collapsed;
                    btnBanned.Visibility = m_Group.IsAdmin ? Visibility.Visible : Visibility.Collapsed;
                    btnTransferGroup.Visibility = m_Group.IsAdmin ? Visibility.Visible : Visibility.Collapsed;
                    conRemoveMember.Visibility = m_Group.IsAdmin ? Visibility.Visible : Visibility.Collapsed;
                    RefreshMembers();
                    break;
                case "Members":
                    ClearMembers();
                    MailSimpleInfo m_MailSimpleInfo = null;
                    foreach (MCMail ma in m_Group.Members)
                    {
                        m_MailSimpleInfo = new MailSimpleInfo();
                        m_MailSimpleInfo.Height = 50;
                        m_MailSimpleInfo.Width = 200;
                        m_MailSimpleInfo.Margin = new Thickness(15 / 2, 0, 15 / 2, 0);
                        MCMail m_Mail = ma;
                        m_MailSimpleInfo.CurrentMail = m_Mail;
                        (m_MailSimpleInfo.ContextMenu.Items[0] as MenuItem).Visibility = m_Group.UserIsAdmin(m_Mail) ? Visibility.Collapsed : Visibility.Visible;
                        (m_MailSimpleInfo.ContextMenu.Items[1] as MenuItem).Visibility = m_Group.UserIsAdmin(m_Mail) ? Visibility.Visible : Visibility.Collapsed;
                        foreach (MenuItem mi in m_MailSimpleInfo.ContextMenu.Items)
                        {
                            mi.Click += MAdminManageButton_Click;
                        }
                        wpMaillInfo.Children.Add(m_MailSimpleInfo);
                    }
                    RefreshMembers();
                    RefreshDataContext();
                    break;
                case "Name":
                    if (m_Group.IsAdmin)
                    {
                        btnEditGroupName.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        btnEditGroupName.Visibility = Visibility.Collapsed;
                    }
                    if (string.IsNullOrEmpty(m_Group.Name))
                    {
                        grGroupName.Visibility = Visibility.Hidden;
                        tbNoGroupName.Visibility = Visibility.Visible;
                        tbGroupName.Text = "";
                    }
                    else
                    {
                        grGroupName.Visibility = Visibility.Visible;
                        tbNoGroupName.Visibility = Visibility.Hidden;
                        tbGroupName.Text = m_Group.Name;
                    }
                    if (m_Group.IsAdmin)
                    {
                        btnEditGroupNotice.Margin = new Thickness(0, mGroup.Members.Count*76+  188, 0, 0);
                        grOpenCloseGroupNotice.Margin = new Thickness(0, mGroup.Members.Count * 76 + 208, 0, 0);
                        rtbGroupNotice.Margin = new Thickness(0, mGroup.Members.Count * 76 + 238, 0, 0);
                    }
                    else
                    {
                        btnEditGroupNotice.Margin = new Thickness(0, mGroup.Members.Count * 73 + 140, 0, 0);
                        grOpenCloseGroupNotice.Margin = new Thickness(0, mGroup.Members.Count * 73 + 160, 0, 0);
                        rtbGroupNotice.Margin = new Thickness(0, mGroup.Members.Count * 73 + 190, 0, 0);
                    }
                    break;
                case "IsBanned":
                    cbGroupBanned.IsChecked = m_Group.IsBanned;
                    break;
                case "OnlyAdminCanAdd":
                    cbGroupOnlyAdminCanAdd.IsChecked = m_Group.OnlyAdminCanAdd;
                    break;
                case "OnlyInternal":
                    cbGroupOnlyInternal.IsChecked = m_Group.OnlyInternal;
                    break;
                case "Notice":
                    if (string.IsNullOrEmpty(m_Group.Notice))
                    {
                        rtbGroupNotice.Document = null;
                        grOpenCloseGroupNotice.Visibility = Visibility.Collapsed;
                        tbNoGroupNotice.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        rtbGroupNotice.SetMSGDocument(null, m_Group.Notice);
                        rtbGroupNotice.Visibility = Visibility.Visible;

                        grOpenCloseGroupNotice.Visibility = Visibility.Visible;
                        tbNoGroupNotice.Visibility = Visibility.Collapsed;
                    }
                    if (blnOpen)
                    {
                        spOpenGroupNotice.Visibility = Visibility.Collapsed;
                        spCloseGroupNotice.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        spOpenGroupNotice.Visibility = Visibility.Visible;
                        spCloseGroupNotice.Visibility = Visibility.Collapsed;
                    }
                    if (m_Group.IsAdmin)
                    {
                        btnEditGroupNotice.Margin = new Thickness(0, mGroup.Members.Count * 76 + 188, 0, 0);
                        grOpenCloseGroupNotice.Margin = new Thickness(0, mGroup.Members.Count * 76 + 208, 0, 0);
                        rtbGroupNotice.Margin = new Thickness(0, mGroup.Members.Count * 76 + 238, 0, 0);
                    }
                    else
                    {
                        btnEditGroupNotice.Margin = new Thickness(0, mGroup.Members.Count * 73 + 140, 0, 0);
                        grOpenCloseGroupNotice.Margin = new Thickness(0, mGroup.Members.Count * 73 + 160, 0, 0);
                        rtbGroupNotice.Margin = new Thickness(0, mGroup.Members.Count * 73 + 190, 0, 0);
                    }
                    break;
                default:
                    break;
            }
            var win = this.GetTopWindow();
            if (win is ChatWindow && (win as ChatWindow).Chat != null && (win as ChatWindow).Chat.Id == m_Group.Id)
                (win as ChatWindow).ChatTitleText = m_Group.McName;
        }
        //修改组名称
        private void btnEditGroupName_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (mGroup == null)
            {
                return;
            }
            if (mGroup.IsAdmin)
            {
                string strName = "";
                if (EditInfoWindows.ShowEditInfoWindow(mGroup.Name==null?"": mGroup.Name, strName, 30, 45, false, out strName))
                {
                    if (ShowRefused(MCGroupManage.Instance.GroupRename(mGroup.Id, strName)))
                    {
                        return;
                    }
                    if (this.GetTopWindow() is ChatWindow)
                    {
                        (this.GetTopWindow() as ChatWindow).ChatTitleText = mGroup.Name == null ? "" : mGroup.Name;
                    }

                }
            }
            else
            {
                e.Handled = false;
            }
        }
        //修改群 公告
        private void btnEditGroupNotice_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (mGroup == null)
            {
                return;
            }
            if (mGroup.IsAdmin)
            {
                string strNotice = "";
                if (EditInfoWindows.ShowEditInfoWindow("群公告", mGroup.Notice, 1000, 200, true, out strNotice))
                {
                    if (ShowRefused(MCGroupManage.Instance.GroupNotice(mGroup.Id, strNotice)))
                    {
                        return;
                    }
                    if (string.IsNullOrEmpty(strNotice))
                    {
                        rtbGroupNotice.Document = null;
                        grOpenCloseGroupNotice.Visibility = Visibility.Collapsed;
                        tbNoGroupNotice.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        rtbGroupNotice.SetMSGDocument(null, strNotice);
                        rtbGroupNotice.Visibility = Visibility.Visible;

                        grOpenCloseGroupNotice.Visibility = Visibility.Visible;
                        tbNoGroupNotice.Visibility = Visibility.Collapsed;
                    }
                    spOpenGroupNotice.Visibility = Visibility.Collapsed;
                    spCloseGroupNotice.Visibility = Visibility.Visible;
                    btnEditGroupNotice.Visibility = Visibility.Collapsed;
                }
                else
                {
                    spOpenGroupNotice.Visibility = Visibility.Visible;
                }
            }
            else
            {
                e.Handled = false;
            }
        }

        private void btnBanned_Click(object sender, RoutedEventArgs e)
        {
            if (mGroup == null)
            {
                return;
            }
            BannedMembersWindow.ShowBanned(GroupChat);
        }

        private void btnTransferGroup_Click(object sender, RoutedEventArgs e)
        {
            if (mGroup == null)
            {
                return;
            }
            TransferGroupWindow.ShowTransfer(GroupChat);
        }

        private void btnAdminManage_Click(object sender, RoutedEventArgs e)
        {
            if (mGroup == null)
            {
                return;
            }
            SydaRix.GroupAdminsWindow.ShowManage(GroupChat);
        }

        /// <summary>
        /// 当前群的会话
        /// </summary>
        private MCChatGroup GroupChat
        {
            get { return MCChatGroup.GetMCChatGroup(mGroup); }
        }

        /// <summary>
        /// 群管理的操作被拒绝时显示原因
        /// </summary>
        private bool ShowRefused(MCServerResult mcsrResult)
        {
            if (!mcsrResult.isSucceed)
            {
                MessageBoxMC.ShowMessage(mcsrResult.msg, this.GetTopWindow());
            }
            return !mcsrResult.isSucceed;
        }

        private void cbGroupBanned_Click(object sender, RoutedEventArgs e)
        {
            if (mGroup == null)
            {
                return;
            }
            if (ShowRefused(MCGroupManage.Instance.SetBannedGroup(mGroup.Id, cbGroupBanned.IsChecked != false)))
            {
                cbGroupBanned.IsChecked = mGroup.IsBanned;
            }
        }

        private void cbGroupOnlyAdminCanAdd_Click(object sender, RoutedEventArgs e)
        {
            if (mGroup == null)
            {
                return;
            }
            if (ShowRefused(MCGroupManage.Instance.UpdateGroupSetting(mGroup.Id, "onlyadmincanadd", cbGroupOnlyAdminCanAdd.IsChecked != false ? "1" : "0")))
            {
                cbGroupOnlyAdminCanAdd.IsChecked = mGroup.OnlyAdminCanAdd;
            }
        }

        private void cbGroupOnlyInternal_Click(object sender, RoutedEventArgs e)
        {
            if (mGroup == null)
            {
                return;
            }
            if (ShowRefused(MCGroupManage.Instance.UpdateGroupSetting(mGroup.Id, "onlyinternal", cbGroupOnlyInternal.IsChecked != false ? "1" : "0")))
            {
                cbGroupOnlyInternal.IsChecked = mGroup.OnlyInternal;
            }
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            tbGroupName.Focus();
            e.Handled = true;
        }
    }
}
