/*
 * Shows one chat group's details (member tiles, name, notice and group settings) and turns clicks
 * into group operations on MCGroup, MCGroupManage and the surrounding chat windows. Assigning
 * Group unsubscribes from the previous group, subscribes Group_PropertyChanged to the new one and
 * replays its seven tracked property names. The handler that later reacts to live changes
 * therefore also fills the UI the first time. The Members case rebuilds the tiles in wpMaillInfo.
 * RefreshMembers then sizes the member area, and RefreshDataContext sets each tile's context menu
 * and click handlers according to IsAdmin. The notice, name, invite, remove, leave and transfer
 * handlers all act on the current mGroup and mostly return early when it is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using MailChatControl;
using System.ComponentModel;
using SydaRix;
using TransferGroupsWindows = MailChat.TransferGroupWindow;

namespace MailChat
{
    /// <summary>
    /// GroupInfoControl.xaml 的交互逻辑
    /// </summary>
    public partial class GroupInfoControl : UserControlMC
    {
        /// <summary>
        /// The group currently displayed; RefreshDataContext and SetNewDataContext read it and do
        /// nothing while it is null, so it must be assigned before they run.
        /// </summary>
        private MCGroup mGroup = null;
        private bool mChatVisible = true;
        /// <summary>
        /// Read by the Notice case of Group_PropertyChanged to decide whether the open or the close
        /// toggle of the notice is shown; spOpenGroupNotice_MouseLeftButtonUp resets it to false.
        /// </summary>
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
        /// <summary>
        /// Filled from btnAdminManage in InitAdminManage; the IsAdmin case checks it for null
        /// before toggling its visibility.
        /// </summary>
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
            // Assigning a different group detaches the old one and attaches the new one, while
            // assigning the same group again only refreshes the tiles, so Group_PropertyChanged is
            // never subscribed twice to one group by this setter.
            set
            {
                // Null clears everything: the old group loses its PropertyChanged subscription and
                // the DataContext is emptied; assigning null when nothing is set does nothing.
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
                        // mGroup is cleared while the old group is detached, and the old instance
                        // is passed explicitly to RemoveOldDataContext because that method takes
                        // its argument rather than reading the field.
                        MCGroup lastGroup = this.mGroup;
                        this.mGroup = null;

                        if (lastGroup != null)
                        {
                            RemoveOldDataContext(lastGroup);
                        }
                        // mGroup must hold the new group before the two calls below, since both
                        // return immediately while the field is null. SetNewDataContext then
                        // replays the property names that build the tiles and buttons.
                        this.mGroup = value;
                        RefreshDataContext();
                        SetNewDataContext();
                    }
                    else
                    {
                        // Same instance again: no resubscription, only a pass over the existing
                        // tiles to rebind DataContext and reset the menu items.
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
            // Zero when no group is set, otherwise whatever MemberCount reports, which may differ
            // from the number of tiles in wpMaillInfo.
            get { return mGroup == null ? 0 : mGroup.MemberCount; }
        }
        /// <summary>
        /// 群名
        /// </summary>
        public string Title
        {
            // Empty string when no group is set.
            get { return mGroup == null ? "" : mGroup.McName; }
        }
        /// <summary>
        /// 设置当前对话框的按钮是隐藏还是显示
        /// </summary>
        public bool ChatVisible
        {
            // Hiding the chat button moves the transfer and leave buttons up from a top margin of
            // -12 to -56 and the banned button from -50 to -94, a shift of 44 units that closes
            // the gap left by btnChat.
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
            // InitAdminManage must run after InitializeComponent, because btnAdminManage only
            // exists once the XAML has been loaded.
            InitializeComponent();
            InitAdminManage();
        }

        public void RefresNotice()
        {
        }
        //打开群公告
        private void spOpenGroupNotice_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Opening the notice lets an admin edit it straight away; a non-admin click only
            // clears Handled so the event keeps routing.
            if (mGroup == null)
            {
                return;
            }

            // Reset so that a later Notice property change shows the open toggle again.
            blnOpen = false;
            if (mGroup.IsAdmin)
            {
                string strNotice = "";
                // On confirmation the new text is sent with ModifyGroupNotice and also stored
                // locally in mGroup.Notice, so the view updates without waiting for the server.
                if (EditInfoWindows.ShowEditInfoWindow(mGroup.Name, mGroup.Notice, MCGroup.NoticeMaxLength, 200, true, out strNotice))
                {
                    MCGroup.ModifyGroupNotice(mGroup.GroupId, strNotice);
                    mGroup.Notice = strNotice;
                    // An empty notice removes the document and shows the "no notice" text instead
                    // of the open/close controls.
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
                    // After a successful edit the notice is left in its opened state: the open
                    // toggle and the edit button are hidden and the close toggle is shown.
                    spOpenGroupNotice.Visibility = Visibility.Collapsed;
                    spCloseGroupNotice.Visibility = Visibility.Visible;
                    btnEditGroupNotice.Visibility = Visibility.Collapsed;
                }
                else
                {
                    // A cancelled edit only makes the open toggle visible again; the notice
                    // content is left unchanged.
                    spOpenGroupNotice.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // Handled is set to false so the mouse-up continues routing to parent elements for
                // members who are not admins.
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
            // Re-renders the stored notice and swaps the toggles back; the edit button returns
            // only for admins.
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
            // Removes only the visual tiles; mGroup.Members is left as it is.
            wpMaillInfo.Children.Clear();
        }
        /// <summary>
        /// 刷新组成员
        /// </summary>
        public void RefreshMembers()
        {
            // Only partial mode is laid out here. The number of tiles per row is the largest count
            // whose gaps stay at least mMinInterval wide, and the row count drives the heights and
            // notice positions below.
            if (mShowAllMembers == false)
            {
                //如果不显示全部的话需要进行计算
                double m_Width = wpMaillInfo.ActualWidth;

                //计算一行可以放几个
                int m_ItemCountInRow = (int)((m_Width - mWarpLeftRightInterval * 2 + mRowInterval) / (mMailSimpleInfoWidth + mRowInterval));

                //计算间隔
                double m_MinInterval = (m_Width - mWarpLeftRightInterval * 2 - mMailSimpleInfoWidth * m_ItemCountInRow) / (m_ItemCountInRow - 1);
                // A gap below mMinInterval (30) drops one tile per row. In the 660 example this
                // gives 2 tiles and a gap of (660 - 20 - 400) / 1 = 240.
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
                // Each row is 50 high plus a 15-unit gap between rows, with at least 80. For 2
                // rows this is max(80, 2 * 50 + 15) = 115.
                double height = Math.Max(80, ml_RowCount * 50 + (ml_RowCount - 1) * mRowInterval);

                // The notice controls sit below the members at fixed offsets of 188, 208 and 238
                // from the member area height, which keeps them stacked in that order.
                btnEditGroupNotice.Margin = new Thickness(0, height + 188, 0, 0);
                grOpenCloseGroupNotice.Margin = new Thickness(0, height + 208, 0, 0);
                rtbGroupNotice.Margin = new Thickness(0, height + 238, 0, 0);
                // Both branches fix the scroll viewer at 90 and the bottom margin at 260 (350 -
                // 90); they differ only in whether the scroll viewer accepts drops, which is
                // allowed once there are at least mShowPartRowCount rows.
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
            // Marks every tile selected and makes every address in mGroup.Members an admin in one
            // SetGroupAdmin call, then re-lays out the tiles.
            foreach (MailSimpleInfo m in wpMaillInfo.Children)
            {
                m.IsSelected = true;
            }
            MCGroup.SetGroupAdmin(mGroup.GroupId, mGroup.Members, true);
            RefreshMembers();
        }
        //管理员-只保留创建者和自己
        private void MRemoveAdmin_Click(object sender, RoutedEventArgs e)
        {
            // The creator is matched by reference to the tile's CurrentMail and the current user
            // by address string. Both stay selected, and every other tile is deselected and
            // collected so that their admin rights are removed in one call.
            MCMail creator = this.mGroup.GetCreator();
            List<MCMailAddress> lst_Addr = new List<MCMailAddress>();
            foreach (MailSimpleInfo m in wpMaillInfo.Children)
            {
                if (m.CurrentMail == creator)
                {
                    m.IsSelected = true;
                }
                else if (m.CurrentMail.Address.Address == MCGlobal.CurrentAccount.Address)
                {
                    m.IsSelected = true;
                }
                else
                {
                    m.IsSelected = false;
                    lst_Addr.Add(m.CurrentMail.Address);
                }
            }
            MCGroup.SetGroupAdmin(mGroup.GroupId, lst_Addr, false);
            RefreshMembers();
        }
        //AT管理员
        private void MAt_Click(object sender, RoutedEventArgs e)
        {
            // Only changes the local selection to the tiles whose mail is an admin; nothing is
            // sent to the server.
            foreach (MailSimpleInfo m in wpMaillInfo.Children)
            {
                m.IsSelected = m.CurrentMail.IsAdmin;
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
            // Keeps a field reference to the XAML button so that Group_PropertyChanged can toggle
            // it.
            mAdminManageButton = btnAdminManage;
        }
        //右键菜单-解除/免去管理员
        private void MAdminManageButton_Click(object sender, RoutedEventArgs e)
        {
            // The tile is taken from the menu item's Tag, and its current admin flag is flipped:
            // admins are demoted and non-admins promoted, each through a one-address SetGroupAdmin
            // call.
            if (!(sender is MenuItem))
                return;
            if (((sender as MenuItem).Tag as MailSimpleInfo).CurrentMail.IsAdmin)
            {
                MCGroup.SetGroupAdmin(mGroup.GroupId, new List<MCMailAddress>() { ((sender as MenuItem).Tag as MailSimpleInfo).CurrentMail.Address }, false);
            }
            else
            {
                MCGroup.SetGroupAdmin(mGroup.GroupId, new List<MCMailAddress>() { ((sender as MenuItem).Tag as MailSimpleInfo).CurrentMail.Address }, true);
            }
        }
        //选择按钮-邀请组成员
        private void BtnAll_Click(object sender, RoutedEventArgs e)
        {
            // Opens a modal contact picker; a cancelled dialog or an empty selection changes
            // nothing.
            MContactSelect m_Control = new MContactSelect();
            WindowMC win = new MCContain(null, m_Control, false, "邀请组成员", true, new Size(500, 490));
            win.ShowInTaskbar = false;
            win.Owner = this.GetTopWindow();
            m_Control.IsCommitionControl = false;
            win.ShowDialog();
            if (win.WindowResult)
            {
                ContactSelect cs = m_Control.SelectedContact;
                if (cs == null || cs.MailChecked == null || cs.MailChecked.Count == 0)
                    return;
                string member = null;
                foreach (MCMailAddress ma in cs.MailChecked)
                {
                    // Only addresses not yet contained in Members are added. Members gains the
                    // address before the null and contact checks below, so an address skipped
                    // there is still in the list but gets no tile.
                    if (!mGroup.Members.Contains(ma))
                    {
                        mGroup.Members.Add(ma);
                        MailSimpleInfo ms = null;

                        ms = new MailSimpleInfo();
                        ms.Height = 50;
                        ms.Width = mMailSimpleInfoWidth;
                        ms.Margin = new Thickness(mRowInterval / 2, 0, mRowInterval / 2, 0);
                        if (ma == null || ma.Address == null)
                            continue;
                        // The tile needs a contact mail from the current account whose address
                        // AreTheSame reports as matching; addresses without one are skipped.
                        MCMail mcmMail = MCGlobal.CurrentAccount.ContactMails.FirstOrDefault(delegate (MCMail m)
                        {
                            return MCGlobal.AreTheSame(m.Address.Address, ma.Address);
                        });
                        if (mcmMail == null)
                        {
                            continue;
                        }
                        // member holds the address last sent, so consecutive selections resolving
                        // to the same contact produce only one AddGroupMember call.
                        if (member != mcmMail.Address.Address)
                        {
                            member = mcmMail.Address.Address;
                            MCGroup.AddGroupMember(this.mGroup.GroupInfo, member);
                        }

                        // New tiles show a checkbox and start unselected.
                        ms.CheckedVisible = true;
                        ms.IsSelected = false;
                        ms.CurrentMail = mcmMail;
                        wpMaillInfo.Children.Add(ms);
                    }
                }
            }
            else
            {
                return;
            }
        }
        //添加按钮-添加群成员
        private void BtnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Invites the picked contacts. Addresses already in the group contribute their
            // existing tile to lstMMSF, while new ones are added to Members, get a tile and are
            // announced to the group through MCGroup.Push.
            if (mGroup == null)
            {
                return;
            }
            MContactSelect m_Control = new MContactSelect();
            WindowMC m_Win = new MCContain(null, m_Control, false, "添加群成员", true, new Size(500, 490));
            m_Win.ShowInTaskbar = false;
            m_Win.Owner = this.GetTopWindow();
            m_Control.IsCommitionControl = false;
            m_Win.ShowDialog();
            if (!m_Win.WindowResult)
            {
                return;
            }
            ContactSelect cs = m_Control.SelectedContact;
            if (cs == null || cs.MailChecked == null || cs.MailChecked.Count == 0)
                return;

            List<MailSimpleInfo> lstMMSF = new List<MailSimpleInfo>();

            bool m_Bool = false;
            string member = null;
            MCGlobal.DoEvents();
            foreach (MCMailAddress address in cs.MailChecked)
            {
                // Already a member by Contains; its existing tile is looked up by address and
                // remembered for the selection step below.
                if (mGroup.Members.Contains(address))
                {
                    lstMMSF.Add(wpMaillInfo.Children.Cast<MailSimpleInfo>().First(delegate (MailSimpleInfo m)
                    {
                        return m.CurrentMail.Address.Address == address.Address;
                    }));
                    continue;
                }
                else
                {
                    // Second check by plain Address string, for entries that Contains does not
                    // match but that carry the same address text.
                    if (mGroup.Members.Any(delegate (MCMailAddress ga) { return ga.Address == address.Address; }))
                    {
                        lstMMSF.Add(wpMaillInfo.Children.Cast<MailSimpleInfo>().First(delegate (MailSimpleInfo m)
                        {
                            return m.CurrentMail.Address.Address == address.Address;
                        }));
                        continue;
                    }
                    // MCMailAddress.Get builds the member entry from address and name; a null
                    // result is skipped before m_Bool is set.
                    MCMailAddress ma = MCMailAddress.Get(address.Address, address.Name);
                    if (ma == null)
                    {
                        continue;
                    }
                    // m_Bool records that at least one new member was added; it decides whether
                    // selection and notice positions change and which message is pushed.
                    m_Bool = true;
                    mGroup.Members.Add(ma);
                    MailSimpleInfo ms = new MailSimpleInfo();
                    // The tile joins lstMMSF before the contact lookup, so it is still selected
                    // and named later even when the lookup fails and the tile is never added to
                    // wpMaillInfo.
                    lstMMSF.Add(ms);
                    ms.Height = 50;
                    ms.Width = mMailSimpleInfoWidth;
                    ms.Margin = new Thickness(mRowInterval / 2, 0, mRowInterval / 2, 0);
                    if (ma == null || ma.Address == null)
                        continue;
                    // The predicate is true only for a contact address that AreTheSame matches;
                    // both other branches return false.
                    MCMail mcmMail = MCGlobal.CurrentAccount.ContactMails.FirstOrDefault(delegate (MCMail m)
                    {
                        if (MCGlobal.AreTheSame(m.Address.Address, ma.Address))
                        {
                            return true;
                        }
                        else if (m.Address.Address.ToLower() == "mailchat_group")
                        {
                            return false;
                        }
                        else
                        {
                            return false;
                        }
                    });
                    if (mcmMail == null)
                    {
                        continue;
                    }
                    // As in BtnAll_Click, AddGroupMember is skipped when the same address was just
                    // sent.
                    if (member != mcmMail.Address.Address)
                    {
                        member = mcmMail.Address.Address;
                        MCGroup.AddGroupMember(this.mGroup.GroupInfo, member);
                    }

                    ms.CheckedVisible = true;
                    ms.IsSelected = false;
                    ms.CurrentMail = mcmMail;
                    wpMaillInfo.Children.Add(ms);
                }
            }

            m_Control = null;

            // When something new was added, every tile is deselected and then exactly the invited
            // ones, new and existing, are selected.
            if (m_Bool)
            {
                for (int i = 0; i < wpMaillInfo.Children.Count; ++i)
                {
                    MailSimpleInfo m = wpMaillInfo.Children[i] as MailSimpleInfo;
                    if (m == null)continue;
                    m.IsSelected = false;
                }
                foreach (MailSimpleInfo m in lstMMSF)
                {
                    m.IsSelected = true;
                }
            }
            // The tiles per row here are the raw width divided by 200, without gaps. Width 700 and
            // 5 tiles: 6 / 3.5 = 1.71, truncated to 1; 1 * 3 < 6 adds one, giving 2 rows.
            int ml_RowCount = (int)((wpMaillInfo.Children.Count + 1) / (wpMaillInfo.ActualWidth / mMailSimpleInfoWidth));

            if (ml_RowCount * (int)(wpMaillInfo.ActualWidth / mMailSimpleInfoWidth) < wpMaillInfo.Children.Count + 1)
            {
                ml_RowCount++;
            }

            double height = 0;
            // The same fixed 90-unit height and 260 bottom margin as in RefreshMembers; only
            // AllowDrop depends on whether there are at least two rows.
            if (ml_RowCount < mShowPartRowCount)
            {
                height = 90;
                this.dbScrollviewer.Height = 90;

                this.Margin = new Thickness(this.Margin.Left, this.Margin.Top, this.Margin.Right, 350-90);
                this.dbScrollviewer.AllowDrop = false;
            }
            else
            {
                this.dbScrollviewer.Height = 90;
                this.Margin = new Thickness(this.Margin.Left, this.Margin.Top, this.Margin.Right, 350-90);
                this.dbScrollviewer.AllowDrop = true;
            }
            // The notice controls are moved only when members were added, using the height
            // computed above.
            if (m_Bool)
            {
                btnEditGroupNotice.Margin = new Thickness(0, height + 188, 0, 0);
                grOpenCloseGroupNotice.Margin = new Thickness(0, height + 208, 0, 0);
                rtbGroupNotice.Margin = new Thickness(0, height + 238, 0, 0);

                // The pushed text is "#" plus the current address, the word for "invites", then
                // each tile name prefixed with "#". Empty names and names whose first key equals
                // the current address are left out.
                MCGroup.Push(mGroup.GroupId, "#" + MCGlobal.CurrentAccount.Address + " 邀请 " + string.Join(" ", lstMMSF.GetNames().Select(delegate (string n)
                {
                    if (string.IsNullOrEmpty(n))
                    {
                        return null;
                    }
                    if (MCMailNameLongKey.GetNameFirstKey(n) != MCGlobal.CurrentAccount.Address)
                    {
                        return n;
                    }
                    else
                    {
                        return null;
                    }
                }).Where(delegate (string s)
                {
                    return null != s;
                }).Select(delegate (string n)
                {
                    return "#" + n;
                })));
            }
            else
            {
                // When no new member was added, a shorter message with only the current address is
                // pushed.
                MCGroup.Push(mGroup.GroupId, "#" + MCGlobal.CurrentAccount.Address + " 已被邀请");
            }
        }
        //删除按钮-删除群成员
        private void BtnRemove_Click(object sender, RoutedEventArgs e)
        {
            // Two paths depending on the hosting window. Both take the affected mails from the
            // clicked tile, remove them from the group with ModifyGroupMember, and then open a
            // modal reply editor addressed to them.
            if (this.GetTopWindow() is MailChatWindows)
            {
                // In a MailChatWindows the tile with the same CurrentMail in the window's own
                // member panel is preferred.
                MailSimpleInfo m_MailSimpleInfo = (this.GetTopWindow() as MailChatWindows).wpMaillInfo.Children.Cast<MailSimpleInfo>().FirstOrDefault(delegate (MailSimpleInfo m) { return m.CurrentMail == (sender as MailSimpleInfo).CurrentMail; });
                IEnumerable<MCMail> lst_Mail = null;
                // When the window has no such tile, the current user's own tile expands to every
                // contact mail with the current address; any other tile stands for its single
                // mail.
                if (m_MailSimpleInfo == null)
                {
                    if (MCGlobal.AreTheSame((sender as MailSimpleInfo).CurrentMail.Address.Address, MCGlobal.CurrentAccount.Address))
                    {
                        lst_Mail = MCGlobal.CurrentAccount.ContactMails.Where(delegate (MCMail m) { return MCGlobal.AreTheSame(m.Address.Address, MCGlobal.CurrentAccount.Address); });
                    }
                    else
                    {
                        lst_Mail = new MCMail[] { (sender as MailSimpleInfo).CurrentMail };
                    }
                }
                else
                {
                    lst_Mail = new MCMail[] { m_MailSimpleInfo.CurrentMail };
                }

                // TemporaryId is derived from the chat's To, so it must be set after the chat is
                // built from lst_Mail.
                MCChat m_Chat = new MCChat(new MCParameter(MCGlobal.CurrentAccount), MCGlobal.CurrentUser, lst_Mail);
                m_Chat.TemporaryId = MCGlobal.CurrentAccount.GetInstantMessageId(m_Chat.To);
                // The removal is sent before the editor opens, so it takes effect whether or not
                // the reply is sent.
                MCGroup.ModifyGroupMember(mGroup.GroupId, lst_Mail.Select(delegate (MCMail m) { return m.Address.Address; }), false);
                MailEditControl m_MailEditControl = new MailEditControl(m_Chat);
                m_MailEditControl.Editer.IsGroup = true;
                m_MailEditControl.m_CommitionContorl = (this.GetTopWindow() as CommitionControlMCGroup);

                WindowMC m_WindowMC = new MCContain(null, m_MailEditControl, false, "消息回复", true, new Size(800, 500));

                m_WindowMC.Owner = this.GetTopWindow();

                // BeforeSend lets OnBeforeSend validate the message against the group name, the
                // group's total and the removed addresses; a false result cancels the send.
                m_MailEditControl.BeforeSend += new EventHandler<ItemEventArgs<Object>>(delegate (Object controlc, ItemEventArgs<Object> args)
                {
                    string gname = mGroup.Name == null ? "" : mGroup.Name.Value;
                    if (!MailEditControl.OnBeforeSend(m_Chat, args.Item, gname, MCMailAddress.Total(mGroup.Members), lst_Mail.Select(delegate (MCMail m) { return m.Address; })))
                    {
                        args.Cancel = true;
                    }
                });
                // Declared null first so that the anonymous handler can refer to itself and
                // unsubscribe after it runs.
                RedirectEventHandler re_Editor = null;
                re_Editor = new RedirectEventHandler(delegate (object o, DataSourceEventArgs de)
                {
                    if (de == null || de.NavigateUri == null || de.NavigateUri.Action == null)
                        return;
                    switch (de.NavigateUri.Action)
                    {
                        case MCDataSource.MCDataSourceViewGroupInfo:
                            MCGroup m_ViewGroup = de.NavigateUri.DataSource as MCGroup;
                            if (m_ViewGroup == null)
                            {
                                return;
                            }

                            // A view-group-info redirect closes the modal editor, moves its
                            // document into the chat and shows the chat in the main window.
                            // Redirects with a missing action, or whose data source is not a
                            // group, are ignored.
                            m_WindowMC.Close();
                            m_Chat.Editer.Document = null;
                            m_Chat.Editer.Document = m_MailEditControl.Editer.Document;
                            if(this.GetTopWindow() is MailChatWindows)
                            (this.GetTopWindow() as MailChatWindows).ShowMail(m_Chat);

                            m_Chat.Editer.Redirect -= re_Editor;
                            break;
                        default:
                            break;
                    }
                });
                m_MailEditControl.Editer.Redirect += re_Editor;

               // ShowDialog blocks here until the editor closes, either by the user or by the
               // redirect handler.
               m_WindowMC.ShowDialog();
            }
            else if (this.GetTopWindow() is ChatWindow)
            {
                // In a ChatWindow the current user's own tile expands to every contact mail
                // flagged IsMyMail; any other tile stands for its single mail.
                IEnumerable<MCMail> lst_Mail = (sender as MailSimpleInfo).CurrentMail.Address.Address==MCGlobal.CurrentAccount.Address?MCGlobal.CurrentAccount.ContactMails.Where(delegate(MCMail m) { return m.IsMyMail; }):new MCMail[] { (sender as MailSimpleInfo).CurrentMail };
                MCChat m_Chat = new MCChat(new MCParameter(MCGlobal.CurrentAccount), MCGlobal.CurrentUser, lst_Mail);
                m_Chat.TemporaryId = MCGlobal.CurrentAccount.GetInstantMessageId(m_Chat.To);
                MCGroup.ModifyGroupMember(mGroup.GroupId, lst_Mail.Select(delegate(MCMail m) { return m.Address.Address; }), false);
                MailEditControl m_MailEditControl = new MailEditControl(m_Chat);
                m_MailEditControl.Editer.IsGroup = true;
                m_MailEditControl.m_CommitionContorl = (this.GetTopWindow() as CommitionControlMCGroup);

                WindowMC m_WindowMC = new MCContain(null, m_MailEditControl, false, "消息回复", true, new Size(800, 500));

                m_WindowMC.Owner = this.GetTopWindow();

                m_MailEditControl.BeforeSend += new EventHandler<ItemEventArgs<Object>>(delegate(Object controlc, ItemEventArgs<Object> args)
                    {
                        if (!MailEditControl.OnBeforeSend(m_Chat, args.Item, mGroup.Name==null?"":mGroup.Name.Value, MCMailAddress.Total(mGroup.Members), lst_Mail.Select(delegate(MCMail m) { return m.Address; })))
                        {
                            args.Cancel = true;
                        }
                    });
                RedirectEventHandler re_Editor = null;
                // Same redirect handling as above, except that the chat goes to the ChatWindow
                // through SetChat and a contact tile in the main window is then selected.
                re_Editor = new RedirectEventHandler(delegate(object o, DataSourceEventArgs de)
                {
                    if (de == null || de.NavigateUri == null || de.NavigateUri.Action == null)
                        return;
                    switch (de.NavigateUri.Action)
                    {
                        case MCDataSource.MCDataSourceViewGroupInfo:
                            MCGroup m_ViewGroup = de.NavigateUri.DataSource as MCGroup;
                            if (m_ViewGroup == null)
                            {
                                return;
                            }

                            m_WindowMC.Close();
                            m_Chat.Editer.Document = null;
                            m_Chat.Editer.Document = m_MailEditControl.Editer.Document;
                            (this.GetTopWindow() as ChatWindow).SetChat(m_Chat);
                            // An empty Longkey or one equal to the current address is handled
                            // first. The current address opens a new ChatWindow for those
                            // messages. An empty key selects every contact tile whose mail is
                            // IsMyMail.
                            if (String.IsNullOrEmpty(m_Chat.To.Longkey) || m_Chat.To.Longkey == (MCGlobal.CurrentAccount == null ? "" : MCGlobal.CurrentAccount.Address))
                            {
                                if (m_Chat.To.Longkey == (MCGlobal.CurrentAccount == null ? "" : MCGlobal.CurrentAccount.Address))
                                {
                                            new ChatWindow(MCInstantMessageCollection.GetInfos(m_Chat.To)).Show();
                                }
                                else
                                {
                                    MailChatWindows m_MailChatWindows = this.GetTopWindow() as MailChatWindows;
                                    if (m_MailChatWindows != null)
                                    {
                                        for (int i = 0; i < m_MailChatWindows.wpMailContact.Children.Count; ++i)
                                        {
                                            if (m_MailChatWindows.wpMailContact.Children[i] is MailSimpleInfo)
                                            {
                                                if ((m_MailChatWindows.wpMailContact.Children[i] as MailSimpleInfo).CurrentMail.IsMyMail)
                                                {
                                                    (m_MailChatWindows.wpMailContact.Children[i] as MailSimpleInfo).IsSelected = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                MailChatWindows m_MailChatWindows = this.GetTopWindow() as MailChatWindows;
                                if (m_MailChatWindows != null)
                                {
                                    // The first contact mail is the fallback when no contact's
                                    // long key matches the chat target; the matching tile in
                                    // wpMailContact is then selected.
                                    MCMail mail = MCGlobal.CurrentAccount.ContactMails[0];
                                    if (MCGlobal.CurrentAccount.ContactMails.Any(delegate (MCMail m1)
                                    {
                                        return MCGlobal.AreTheSame(m1.Address.LongKey.Value, m_Chat.To.Longkey);
                                    }))
                                    {
                                        mail = MCGlobal.CurrentAccount.ContactMails.First(delegate (MCMail m1)
                                        {
                                            return MCGlobal.AreTheSame(m1.Address.LongKey.Value, m_Chat.To.Longkey);
                                        });
                                    }

                                    for (int i = 0; i < m_MailChatWindows.wpMailContact.Children.Count; ++i)
                                    {
                                        if (m_MailChatWindows.wpMailContact.Children[i] is MailSimpleInfo)
                                        {
                                            if ((m_MailChatWindows.wpMailContact.Children[i] as MailSimpleInfo).CurrentMail == mail)
                                            {
                                                (m_MailChatWindows.wpMailContact.Children[i] as MailSimpleInfo).IsSelected = true;
                                            }
                                        }
                                    }
                                }
                            }

                            m_Chat.Editer.Redirect -= re_Editor;
                            break;
                        default:
                            break;
                    }
                });
                m_MailEditControl.Editer.Redirect += re_Editor;
                m_WindowMC.ShowDialog();
            }
        }
        //解散-离开群
        private void btnDeleteLeave_Click(object sender, RoutedEventArgs e)
        {
            // A member who is not the creator leaves the group; the creator, or a user not listed
            // in Members, deletes it. Either action only happens after a yes/no confirmation, and
            // a "no" returns without any call.
            TryRun.DoWork(delegate ()
            {
                if (mGroup == null)
                {
                    return;
                }
                // Membership is checked by exact address string against the current account.
                if (!mGroup.IsCreator && mGroup.Members.Any(delegate(MCMailAddress ma) { return ma.Address == MCGlobal.CurrentAccount.Address; }))
                {
                    if (mGroup != null && MCGlobal.BoxShowYesNo("确定要离开本群", false, owner: this.GetTopWindow()))
                    {
                        MCGroup.ModifyGroupMember(mGroup.GroupId, new string[] { MCGlobal.CurrentAccount.Address }, false);
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    if (mGroup != null && MCGlobal.BoxShowYesNo("确定要删除本群", false, owner: this.GetTopWindow()))
                    {
                        MCGroup.DeleteGroup(mGroup.GroupId);
                    }
                    else
                    {
                        return;
                    }
                }
            });
        }
        private void btnChat_Click(object sender, RoutedEventArgs e)
        {
            // Opens a chat with the group's members. With one member an existing matching chat
            // window is reused; with several, one window is opened for all their message
            // collections. The hosting window is closed in both cases.
            var wpMaillInfo_Children_Cast = wpMaillInfo.Children.Cast<MailSimpleInfo>();
            if (wpMaillInfo_Children_Cast.Count() == 0)
                return;

            MCMail[] mcmMails = wpMaillInfo_Children_Cast.Select(delegate (MailSimpleInfo m) { return m.CurrentMail; }).ToArray();

            // A single tile without a mail returns before any window is opened or closed.
            if (mcmMails.Length == 1)
            {
                if (mcmMails[0] == null)
                {
                    return;
                }
                // Among open MC chat windows aimed at the same long key, the one whose last
                // received message is newest wins.
                ChatWindow mChatWindow = (from window in Application.Current.Windows.Cast<Window>()
                                          where window is ChatWindow && (window as ChatWindow).Chat != null
                                          where MCGlobal.AreTheSame((window as ChatWindow).Chat.To.Longkey, mcmMails[0].Address.To().Longkey)
                                          && (window as ChatWindow).IsMC
                                          select window as ChatWindow).OrderByDescending((window) => window.Chat.SendRecved.Recved.DetailInfo.ReceivedDate).FirstOrDefault();
                // With no existing window, the current user's own mailbox is loaded through
                // GetInfos on its address; any other contact uses its own instant messages.
                if (mChatWindow == null)
                {
                    if (MCGlobal.IsCurrent(mcmMails[0]))
                    {
                        new ChatWindow(MCInstantMessageCollection.GetInfos(new MCMailAddress(mcmMails[0].Address.Address, false))).Show();
                        this.GetTopWindow().Close();
                    }
                    else
                    {
                        new ChatWindow(mcmMails[0].GetInstantMessages()).Show();

                        this.GetTopWindow().Close();
                    }
                }
                else
                {
                    mChatWindow.Focus();
                    this.GetTopWindow().Close();
                }
            }
            else
            {
                // Message collections are gathered per member in tile order, the current user's
                // own mailbox again through GetInfos.
                List<MCInstantMessageCollection> lstMCIM = new List<MCInstantMessageCollection>();
                MCMailAddress ma = null;
                for (int i = 0; i < mcmMails.Length; ++i)
                {
                    MCInstantMessageCollection m_Instant = null;
                    if (MCGlobal.IsCurrent(mcmMails[i]))
                    {
                        m_Instant = MCInstantMessageCollection.GetInfos(new MCMailAddress(mcmMails[i].Address.Address, false));
                    }
                    else
                    {
                        m_Instant = mcmMails[i].GetInstantMessages();
                    }

                    // ma keeps the first collection's target and becomes null as soon as any later
                    // target's string differs, so it survives only when all members share one
                    // target.
                    if (i == 0)
                    {
                        ma = m_Instant.To;
                    }
                    else
                    {
                        if (ma != null && ma.ToString() != m_Instant.To.ToString())
                        {
                            ma = null;
                        }
                    }

                    lstMCIM.Add(m_Instant);
                }

                // With a shared target, an already open window for that key suppresses a new one;
                // otherwise a new window is always opened.
                if (ma != null)
                {
                    ChatWindow mChatWindow = Application.Current.Windows.OfType<ChatWindow>().FirstOrDefault(delegate (ChatWindow ww)
                    {
                        return ww.Chat != null && MCGlobal.AreTheSame(ww.Chat.To.DefaultKey, ma.DefaultKey);
                    });
                    if (mChatWindow == null)
                    {
                        new ChatWindow(lstMCIM.ToArray()).Show();
                    }
                }
                else
                {
                    new ChatWindow(lstMCIM.ToArray()).Show();
                }

                // The hosting window closes after the multi-member path whether or not a new
                // window was opened.
                this.GetTopWindow().Close();
            }
        }
        private void MsicCountrol_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Shows the contact card of the clicked tile; attached in RefreshDataContext for
            // admins and non-admins alike.
            ContactSimpleInfoWindow.ShowContactSimpleInfo((sender as MailSimpleInfo).CurrentMail);
        }

        protected override void RemoveOldDataContext(object objOld)
        {
            // Anything that is not an MCGroup is ignored; otherwise the change handler is detached
            // so the old group stops updating this control.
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
            // Each tracked property is replayed once through the change handler, so the initial
            // fill and later live updates use the same code. IsAdmin comes first, which sets the
            // admin buttons before Members builds the tiles.
            foreach (string strProperty in new[] { "IsAdmin", "Members", "Name", "Notice", "Banned", "OnlyAdminCanAdd", "OnlyInternal" })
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

            // If any tile has no mail, every tile is removed, and the loop below then finds
            // nothing to configure.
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
            // The group becomes the binding source for the XAML bindings.
            this.DataContext = gp;
            for (int ii = 0; ii < wpMaillInfo.Children.Count; ++ii)
            {
                MailSimpleInfo m = wpMaillInfo.Children[ii] as MailSimpleInfo;
                // Each tile's context menu must hold at least two MenuItems: index 0 is the
                // add-admin item and index 1 the remove-admin item.
                MenuItem mi_AddAdmin = (m.ContextMenu.Items[0] as MenuItem);
                MenuItem mi_MRemoveAdmin = (m.ContextMenu.Items[1] as MenuItem);

                // Admins get both items, except that removing admin from their own tile is
                // disabled. Non-admins get both disabled and only the left-click handler.
                if (mGroup.IsAdmin)
                {
                    if (m.CurrentMail.Address.Address == MCGlobal.CurrentAccount.Address)
                    {
                        mi_MRemoveAdmin.IsEnabled = false;
                    }
                    else
                    {
                        mi_MRemoveAdmin.IsEnabled = true;
                    }
                    mi_AddAdmin.IsEnabled = true;

                    // Registered with handledEventsToo true, so the handlers also run when the
                    // tile itself marks the mouse event handled. Tagging the context menu with its
                    // tile lets menu handlers find it.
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
            // PropertyChanged may be raised off the UI thread; such calls are re-queued on the
            // dispatcher and handled later with the same arguments.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => Group_PropertyChanged(sender, e)));
                return;
            }
            MCGroup m_Group = sender as MCGroup;
            switch (e.PropertyName)
            {
                // Visible versus Hidden keeps layout space for the name and notice edit buttons,
                // while the leave, banned, transfer and remove buttons are collapsed for
                // non-admins.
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
                // The tiles are rebuilt from scratch on every member change, and each menu item on
                // a new tile is wired to MAdminManageButton_Click.
                case "Members":
                    ClearMembers();
                    MailSimpleInfo m_MailSimpleInfo = null;
                    foreach (MCMailAddress ma in m_Group.Members)
                    {
                        m_MailSimpleInfo = new MailSimpleInfo();
                        m_MailSimpleInfo.Height = 50;
                        m_MailSimpleInfo.Width = 200;
                        // 15 / 2 is integer division and evaluates to 7, so these tiles get 7-unit
                        // side margins where the invite handlers use mRowInterval / 2 = 7.5.
                        m_MailSimpleInfo.Margin = new Thickness(15 / 2, 0, 15 / 2, 0);
                        MCMail m_Mail = ma.Mail();
                        m_MailSimpleInfo.CurrentMail = m_Mail;
                        foreach (MenuItem mi in m_MailSimpleInfo.ContextMenu.Items)
                        {
                            mi.Click += MAdminManageButton_Click;
                        }
                        wpMaillInfo.Children.Add(m_MailSimpleInfo);
                    }
                    // RefreshMembers lays out the new tiles, then RefreshDataContext configures
                    // their menus and click handlers according to IsAdmin.
                    RefreshMembers();
                    RefreshDataContext();
                    break;
                // The name edit button is collapsed for non-admins, and an empty name shows the
                // placeholder text instead.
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
                    // The notice controls are placed per member: 76 units each for admins and 73
                    // otherwise. Three members as admin put the edit button at 3 * 76 + 188 = 416;
                    // as non-admin at 3 * 73 + 140 = 359.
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
                case "Banned":
                    // Each of the three settings mirrors its value into the matching checkbox
                    // without sending anything.
                    cbGroupBanned.IsChecked = m_Group.Banned;
                    break;
                case "OnlyAdminCanAdd":
                    cbGroupOnlyAdminCanAdd.IsChecked = m_Group.OnlyAdminCanAdd;
                    break;
                case "OnlyInternal":
                    cbGroupOnlyInternal.IsChecked = m_Group.OnlyInternal;
                    break;
                // Renders the notice or the "no notice" text, picks the toggle from blnOpen and
                // repositions the notice controls with the same per-member formula as the Name
                // case.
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
            // For every property change the hosting GroupInfoWindows title is kept in sync with
            // the group name, an empty string when it is null.
            var win = this.GetTopWindow();
            if (win is GroupInfoWindows)
                (win as GroupInfoWindows).GroupName = m_Group.Name == null ? "" : m_Group.Name.Value;
        }
        //修改组名称
        private void btnEditGroupName_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only admins can rename. The edit window starts from the current name, and a
            // confirmed result is sent with ModifyGroupName.
            if (mGroup == null)
            {
                return;
            }
            if (mGroup.IsAdmin)
            {
                string strName = "";
                if (EditInfoWindows.ShowEditInfoWindow(mGroup.Name==null?"": mGroup.Name.Value, strName, 30, 45, false, out strName))
                {
                    // Afterwards the title shown by the hosting window is refreshed from
                    // mGroup.Name, not from strName. In a MailChatWindows this happens only when
                    // its open chat targets this group.
                    MCGroup.ModifyGroupName(mGroup.GroupInfo, strName);
                    if (this.GetTopWindow() is ChatWindow)
                    {
                        (this.GetTopWindow() as ChatWindow).ChatTitleText = mGroup.Name == null ? "" : mGroup.Name.Value;
                    }
                    else if (this.GetTopWindow() is MailChatWindows)
                    {
                        if ((this.GetTopWindow() as MailChatWindows).mChat != null && (this.GetTopWindow() as MailChatWindows).mChat.To == mGroup.GroupInfo)
                        {
                            (this.GetTopWindow() as MailChatWindows).lblChatText.Text = mGroup.Name == null ? "" : mGroup.Name.Value;
                        }
                    }
                    else if (this.GetTopWindow() is GroupInfoWindows)
                    {
                        ((GroupInfoWindows)this.GetTopWindow()).GroupName = mGroup.Name == null ? "" : mGroup.Name.Value;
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
            // The same flow as spOpenGroupNotice_MouseLeftButtonUp with a fixed dialog title; a
            // cancel only shows the open toggle again.
            if (mGroup == null)
            {
                return;
            }
            if (mGroup.IsAdmin)
            {
                string strNotice = "";
                if (EditInfoWindows.ShowEditInfoWindow("群公告", mGroup.Notice, MCGroup.NoticeMaxLength, 200, true, out strNotice))
                {
                    MCGroup.ModifyGroupNotice(mGroup.GroupId, strNotice);
                    mGroup.Notice = strNotice;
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
            // Flips Banned relative to the checkbox, and sets the checkbox directly so the two
            // stay in step.
            if (cbGroupBanned.IsChecked == true)
            {
                mGroup.Banned = false;
                cbGroupBanned.IsChecked = false;
            }
            else
            {
                mGroup.Banned = true;
                cbGroupBanned.IsChecked = true;
            }
        }

        /// <summary>
        /// Replaces the hosting window with a TransferGroup window for this group; nothing happens
        /// when already inside a transfer window.
        /// </summary>
        private void btnTransferGroup_Click(object sender, RoutedEventArgs e)
        {
            if (mGroup == null)
            {
                return;
            }
            var win = this.GetTopWindow();
            if (win is TransferGroupsWindows)
                return;
            TransferGroup tg = new TransferGroup(mGroup);
            if (tg.ShowInTaskbar == false)
                tg.ShowInTaskbar = true;
            // The new window takes the current window's owner if possible. A failure there is
            // swallowed and the window is still shown.
            try
            {
                tg.Owner = win.Owner;
            }
            catch
            {

            }
            tg.Show();
            // The current window leaves the taskbar and is closed only while visible; a failing
            // Close is only logged.
            if (win.ShowInTaskbar)
                win.ShowInTaskbar = false;
            if (win.IsVisible == true)
            {
                try
                {
                    win.Close();
                }
                catch
                {
                    MCGlobal.Log("win.Close() failed");
                }
            }

        }

        private void cbGroupBanned_Click(object sender, RoutedEventArgs e)
        {
            if (mGroup == null)
            {
                return;
            }
            // IsChecked != false counts the indeterminate state (null) as true; the value is
            // written to the group only, and grGroupBanned_Click sends two of these settings.
            mGroup.Banned = cbGroupBanned.IsChecked != false;
        }

        private void cbGroupOnlyAdminCanAdd_Click(object sender, RoutedEventArgs e)
        {
            if (mGroup == null)
            {
                return;
            }
            mGroup.OnlyAdminCanAdd = cbGroupOnlyAdminCanAdd.IsChecked != false;
        }

        private void cbGroupOnlyInternal_Click(object sender, RoutedEventArgs e)
        {
            if (mGroup == null)
            {
                return;
            }
            mGroup.OnlyInternal = cbGroupOnlyInternal.IsChecked != false;
        }

        private void btnAdminManage_Click(object sender, RoutedEventArgs e)
        {
            if (mGroup == null)
            {
                return;
            }
            // Opens the admin manager for the group's chat session, obtained through GroupChat.
            SydaRix.GroupAdminsWindow.ShowManage(GroupChat);
        }

        //移除按钮-移除群成员
        private void conRemoveMember_Click(object sender, RoutedEventArgs e)
        {
            if (mGroup == null)
            {
                return;
            }
            RemoveMembersWindow.ShowRemove(GroupChat);
        }

        //禁言按钮-选择禁言的群成员
        private void btnBannedMembers_Click(object sender, RoutedEventArgs e)
        {
            if (mGroup == null)
            {
                return;
            }
            BannedMembersWindow.ShowBanned(GroupChat);
        }

        //群设置-提交到服务器（在复选框的 Click 之后）
        private void grGroupBanned_Click(object sender, RoutedEventArgs e)
        {
            if (mGroup == null)
            {
                return;
            }
            // The routed Click bubbles here from the checkboxes after their own handlers ran, so
            // the group already holds the new value. Only the two setting checkboxes are sent, as
            // "1" or "0".
            if (e.OriginalSource == cbGroupOnlyAdminCanAdd)
            {
                MCGroupManage.Instance.UpdateGroupSetting(mGroup.Id, "onlyadmincanadd", mGroup.OnlyAdminCanAdd ? "1" : "0");
            }
            else if (e.OriginalSource == cbGroupOnlyInternal)
            {
                MCGroupManage.Instance.UpdateGroupSetting(mGroup.Id, "onlyinternal", mGroup.OnlyInternal ? "1" : "0");
            }
        }

        /// <summary>
        /// 当前群的会话
        /// </summary>
        private MCChatGroup GroupChat
        {
            // Looked up on every access from the current mGroup instead of being cached.
            get { return MCChatGroup.GetMCChatGroup(mGroup); }
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Moves focus to the name text and stops the click from routing further.
            tbGroupName.Focus();
            e.Handled = true;
        }
    }
}
