/*
 * Edits either the current user's own contact card or a remark on the contact selected in the
 * contact tree, depending on the Remark dependency property. RefreshDataContext sends the window
 * to RefreshRemark or RefreshOneself, which fill the text boxes from the shared
 * SydaRixManager.cicOneself and decide which boxes are enabled. On OK, btnOk_Click either calls
 * SaveRemark, or validates the input, writes it into cicOneself and calls SaveOneself. Both save
 * paths cancel a token source taken from MCMailContact.mDefault, update the matching item in the
 * contact tree and may rewrite contacts.xml under SydaRixManager.mChatPath. Office phones are
 * stored as one string of three parts joined by full-width semicolons, and personal phones as two
 * such parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using MailChatControl;
using MailChat;
using Tools;
using MimeKit;

namespace SydaRix
{
    /// <summary>
    /// EditContactInfoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EditContactInfoWindow : WindowMC
    {
        private MCMail mMail;

        /// <summary>
        /// Mode switch for the window: true shows and saves only a remark, false edits the user's
        /// own card. RefreshDataContext and btnOk_Click both read it when they run, so the value at
        /// that moment picks the path.
        /// </summary>
        public bool Remark
        {
            set { SetValue(RemarkProperty, value); }

            get { return (bool)GetValue(RemarkProperty); }
        }

        /// <summary>
        /// Registered with a default of false, so a window that never sets Remark opens in own-card
        /// mode.
        /// </summary>
        public static readonly DependencyProperty RemarkProperty = DependencyProperty.Register
        (
            "Remark",
            typeof(Boolean),
            typeof(EditContactInfoWindow),
            new PropertyMetadata(false)
        );

        public EditContactInfoWindow()
            : base()
        {
            InitializeComponent();
            // Registers one layout for each of the three WindowSizeMode values; the numeric
            // arguments go to the WindowMC base as they stand.
            this.SetSize(WindowSizeMode.ImageMin, 38, 0, 488, 140, 418, 27);
            this.SetSize(WindowSizeMode.ImageNormal, 38, 0, 488, 135, 418, 20);
            this.SetSize(WindowSizeMode.ImageMax, 38, 0, 488, 130, 418, 13);
        }

        /// <summary>
        /// Left empty: the window reads the shared SydaRixManager.cicOneself instead of any data
        /// context, so there is nothing to detach or attach.
        /// </summary>
        protected override void RemoveOldDataContext(Object objOld)
        {
        }

        protected override void SetNewDataContext()
        {
        }

        /// <summary>
        /// Remark mode locks the name, company, office-phone, address and personal-phone boxes and
        /// shows the remark both in the title label and in tbOther. When cicOneself is null, the
        /// label and tbOther keep whatever text they already held.
        /// </summary>
        private void RefreshRemark()
        {
            tbPersonPhone0.IsEnabled = false;
            tbPersonPhone1.IsEnabled = false;

            tbName.IsEnabled = false;
            tbCompany.IsEnabled = false;
            tbDepartment.IsEnabled = false;
            tbTitle.IsEnabled = false;
            tbPhone0.IsEnabled = false;
            tbPhone1.IsEnabled = false;
            tbPhone2.IsEnabled = false;
            tbAddress.IsEnabled = false;

            if (SydaRixManager.cicOneself != null)
            {
                lblTitleRemark.Text = "备注：" + SydaRixManager.cicOneself.Remark;

                tbOther.Text = SydaRixManager.cicOneself.Remark;
            }
        }

        /// <summary>
        /// Fills every field from cicOneself, which must not be null because it is dereferenced at
        /// once. It then enables the company fields only when cbCompanyInfo is checked, and locks
        /// them again for cards tied to an enterprise account.
        /// </summary>
        private void RefreshOneself()
        {
            tbName.Text = SydaRixManager.cicOneself.Name;
            tbCompany.Text = SydaRixManager.cicOneself.CompanyName;
            tbDepartment.Text = SydaRixManager.cicOneself.Department;
            tbTitle.Text = SydaRixManager.cicOneself.Title;

            String strPhone;
            String[] saryPhone;

            strPhone = SydaRixManager.cicOneself.Phone;
            if (strPhone == null) strPhone = "";

            // Tries the full-width semicolon first and falls back to the full-width comma only
            // when that does not give exactly three parts. For example, "010-1；；" gives
            // ["010-1","",""], so only the first box is filled. A value with no separator, or an
            // empty value, gives one part, so all three boxes are cleared.
            saryPhone = strPhone.Split('；');
            if ((saryPhone.Length != 3)) saryPhone = strPhone.Split('，');

            if ((saryPhone.Length == 3))
            {
                tbPhone0.Text = saryPhone[0];
                tbPhone1.Text = saryPhone[1];
                tbPhone2.Text = saryPhone[2];
            }
            else
            {
                tbPhone0.Text = "";
                tbPhone1.Text = "";
                tbPhone2.Text = "";
            }

            tbAddress.Text = SydaRixManager.cicOneself.Address;

            tbNickname.Text = SydaRixManager.cicOneself.Nickname;

            strPhone = SydaRixManager.cicOneself.PersonPhone;
            if (strPhone == null) strPhone = "";

            saryPhone = strPhone.Split('；');
            // Same split rule for the two personal numbers: exactly two parts are needed,
            // otherwise both boxes are emptied.
            if ((saryPhone.Length != 2)) saryPhone = strPhone.Split('，');

            if ((saryPhone.Length == 2))
            {
                tbPersonPhone0.Text = saryPhone[0];
                tbPersonPhone1.Text = saryPhone[1];
            }
            else
            {
                tbPersonPhone0.Text = "";
                tbPersonPhone1.Text = "";
            }

            tbOther.Text = SydaRixManager.cicOneself.Other;

            // Company fields start locked and are unlocked only by the checkbox. The enterprise
            // check below can lock them again, so this order decides the final state.
            tbCompany.IsEnabled = false;
            tbDepartment.IsEnabled = false;
            tbTitle.IsEnabled = false;
            tbPhone0.IsEnabled = false;
            tbPhone1.IsEnabled = false;
            tbPhone2.IsEnabled = false;
            tbAddress.IsEnabled = false;

            if (cbCompanyInfo.IsChecked == true)
            {
                tbCompany.IsEnabled = true;
                tbDepartment.IsEnabled = true;
                tbTitle.IsEnabled = true;
                tbPhone0.IsEnabled = true;
                tbPhone1.IsEnabled = true;
                tbPhone2.IsEnabled = true;
                tbAddress.IsEnabled = true;
            }

#pragma warning disable 612
            // A checked box on a card with an EnterpriseAccount calls HideFiledsByCompany, relocks
            // every company field and shows a notice that the enterprise account's administrator
            // manages these details. Any other case calls ShowFiledsByCompany.
            if (cbCompanyInfo.IsChecked == true && SydaRixManager.cicOneself.EnterpriseAccount != null)
            {
                SydaRixManager.cicOneself.HideFiledsByCompany();

                tbCompany.IsEnabled = false;
                tbDepartment.IsEnabled = false;
                tbTitle.IsEnabled = false;
                tbPhone0.IsEnabled = false;
                tbPhone1.IsEnabled = false;
                tbPhone2.IsEnabled = false;
                tbAddress.IsEnabled = false;

                SetMessage("该联系方式由企业账号管理，您无法直接修改。如果确实需要修改，请联系您企业账号的管理员。");
            }
            else
            {
                SydaRixManager.cicOneself.ShowFiledsByCompany();
            }
#pragma warning restore 612
        }

        /// <summary>
        /// Picks the refresh path from the Remark property, matching the save path that btnOk_Click
        /// picks later.
        /// </summary>
        protected override void RefreshDataContext()
        {
            if (this.Remark == true)
            {
                RefreshRemark();
            }
            else
            {
                RefreshOneself();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Remark mode saves and closes with no validation. Own-card mode validates the name and
        /// each office phone in turn; the first failure shows a dialog and returns, leaving the
        /// window open with its text unchanged except for the whitespace clean-up.
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (this.Remark == true)
            {
                SaveRemark();
                this.Close();
                return;
            }

            CancellationTokenSource ctCancel;
            MCMailContact mcContact;

            mcContact = MCMailContact.mDefault;

            // A fresh token source is taken before validation. If it has been cancelled by the
            // time the fields are about to be written, the method returns without saving or
            // closing.
            ctCancel = mcContact.GetNewEditMailContactPersonalCancellationTokenSource();

            String strName;
            String strPhone_0;
            String strPhone_1;
            String strPhone_2;
            String strPhone;
            String[] saryPhone = new String[3];

            strName = tbName.Text.Trim();
            // The name is the only required field; a blank or all-whitespace name stops the save.
            if (strName.Length < 1)
            {
                MessageBoxMC.ShowDialog(this, "请输入联系人姓名。", "联系人信息");
                return;
            }

            // A null separator array splits on whitespace, and RemoveEmptyEntries drops the runs
            // between words. For example, "010  1234 5678 " becomes "010 1234 5678", which is
            // written back into the box. Spaces pass the TextChanged filter, so the rewrite keeps
            // this text.
            saryPhone = tbPhone0.Text.Split((Char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (saryPhone.Length > 0)
            {
                tbPhone0.Text = String.Join(" ", saryPhone);
            }
            else
            {
                tbPhone0.Text = "";
            }

            strPhone_0 = tbPhone0.Text.Trim();
            if (strPhone_0.Length > 0)
            {
                // GetFormatPhone returns null for input it rejects, which aborts the save with a
                // dialog. An empty box skips formatting and stays "".
                strPhone_0 = SydaRixManager.GetFormatPhone(strPhone_0);
                if (strPhone_0 == null)
                {
                    MessageBoxMC.ShowDialog(this, "一组合法的座机电话。", "联系人信息");
                    return;
                }
            }

            saryPhone = tbPhone1.Text.Split((Char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (saryPhone.Length > 0)
            {
                tbPhone1.Text = String.Join(" ", saryPhone);
            }
            else
            {
                tbPhone1.Text = "";
            }

            strPhone_1 = tbPhone1.Text.Trim();
            if (strPhone_1.Length > 0)
            {
                strPhone_1 = SydaRixManager.GetFormatPhone(strPhone_1);
                if (strPhone_1 == null)
                {
                    MessageBoxMC.ShowDialog(this, "一组合法的座机电话。", "联系人信息");
                    return;
                }
            }

            saryPhone = tbPhone2.Text.Split((Char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (saryPhone.Length > 0)
            {
                tbPhone2.Text = String.Join(" ", saryPhone);
            }
            else
            {
                tbPhone2.Text = "";
            }

            strPhone_2 = tbPhone2.Text.Trim();
            if (strPhone_2.Length > 0)
            {
                strPhone_2 = SydaRixManager.GetFormatPhone(strPhone_2);
                if (strPhone_2 == null)
                {
                    MessageBoxMC.ShowDialog(this, "一组合法的座机电话。", "联系人信息");
                    return;
                }
            }

            mcContact = MCMailContact.mDefault;

            if (ctCancel.IsCancellationRequested == true)
            {
                return;
            }

            // The separators are kept even when parts are empty, so three empty boxes are stored
            // as "；；". RefreshOneself later splits this back into three empty parts, and Trim does
            // not remove the full-width semicolons.
            strPhone = strPhone_0 + "；" + strPhone_1 + "；" + strPhone_2;
            strPhone = strPhone.Trim();

            SydaRixManager.cicOneself.Name = strName;
            SydaRixManager.cicOneself.CompanyName = tbCompany.Text.Trim();
            SydaRixManager.cicOneself.Department = tbDepartment.Text.Trim();
            SydaRixManager.cicOneself.Title = tbTitle.Text.Trim();
            SydaRixManager.cicOneself.Phone = strPhone;
            SydaRixManager.cicOneself.Address = tbAddress.Text.Trim();
            SydaRixManager.cicOneself.Nickname = tbNickname.Text.Trim();
            // Personal numbers are joined as typed, with no GetFormatPhone check.
            SydaRixManager.cicOneself.PersonPhone = tbPersonPhone0.Text.Trim() + "；" + tbPersonPhone1.Text.Trim();
            SydaRixManager.cicOneself.Other = tbOther.Text.Trim();

            // cicOneself is fully updated before SaveOneself, because SaveOneself appends that
            // same object to the contact store and writes it to disk.
            SaveOneself();
            
            this.Close();
            return;
        }

        /// <summary>
        /// Applies the remark in tbOther to the selected tree item. It needs mcContact.SelectedItem
        /// and a group in selConversations with TagValue 1, Tag.Contact and TagString "0", because
        /// both are dereferenced with no null check. contacts.xml is rewritten only when the fixed
        /// assistant contact is missing from the store.
        /// </summary>
        private void SaveRemark()
        {
            CancellationTokenSource ctCancel;
            MCMailContact mcContact;

            mcContact = MCMailContact.mDefault;

            ctCancel = mcContact.GetNewEditMailContactPersonalCancellationTokenSource();
            // The token source is cancelled as soon as it is taken. btnOk_Click calls this method
            // before it reads its own source, so that source's IsCancellationRequested check is
            // never reached in remark mode.
            ctCancel.Cancel();

            MCContactItem mciSelected;
            MCContactItem mciOriginalSelected;

            mciSelected = null;
            mciOriginalSelected = null;

            MCContactItem mciSource = null;
            MCContactItem mciTarget = null;
            MCContactItem mciTargetParent;
            MCContactItem mciParent;
            ObservableCollectionMC<MCContactItem> armciItem;

            mciSelected = mcContact.SelectedItem;

            mciSource = mciSelected;

            mciOriginalSelected = mciSelected;

            mciParent = mciSelected.Parent;

            mciTargetParent = mcContact.selConversations.FirstOrDefault<MCContactItem>(a => a.TagValue == 1 & a.Tag == Tag.Contact & a.TagString == "0");

            armciItem = mciTargetParent.AllSubItems;


            mciTarget = null;
            if (mciSelected.Tag == Tag.Contact)
            {
                MCContactItem mciMe;

                mciMe = mcContact.selConversations.FirstOrDefault(a => a.Tag == Tag.Contact && a.TagValue == 1);

                // Looks in the group for another entry with the same non-null QDDate, leaving out
                // the item whose key matches the first contact entry with TagValue 1.
                mciTarget = armciItem.FirstOrDefault(a => a.QDDate != null && a.QDDate == mciSource.QDDate &&
                    a.Key != mciMe.Key);

                // When such a duplicate exists, the remark goes into Remark and Tip and the
                // selected item is hidden with SetHideByOwner. When none exists, only the Header
                // changes. For example, with remark "Boss" and DisplayName "D", IsRealName true
                // gives "Boss(D)" and false gives "Boss". An empty remark gives "D" either way.
                if (mciTarget != mciSelected)
                {
                    if (mciTarget != null)
                    {
                        mciSelected.Remark = tbOther.Text.Trim();
                        mciSelected.Tip = tbOther.Text.Trim();
                    }

                    // A failure while re-evaluating IsHidden is swallowed, so the header or hide
                    // step below still runs.
                    try
                    {
                        mciSelected.EvaluateProperty(MCContactItem.IsHiddenProperty);
                    }
                    catch (Exception ex)
                    {
                    }

                    if (mciTarget == null)
                    {
                        if (SydaRixManager.IsRealName == true)
                        {
                            mciSelected.Header = (tbOther.Text.Trim().Length == 0) ? mciSelected.DisplayName : (tbOther.Text.Trim() + "(" + mciSelected.DisplayName + ")");
                        }
                        else
                        {
                            mciSelected.Header = (tbOther.Text.Trim().Length == 0) ? mciSelected.DisplayName : tbOther.Text.Trim();
                        }

                    }
                    else
                    {
                        mciSelected.SetHideByOwner();
                    }
                }
            }
            else
            {
                // For an item that is not a contact, the remark is stored directly, and Tip is
                // reset to the item's MailDisplay text instead of the remark.
                mciTarget = mciSelected;
                if (mciTarget != null)
                {
                    mciTarget.Remark = tbOther.Text.Trim();
                    mciTarget.Tip = mciTarget.MailDisplay;
                }

                // For an Unknown item with TagValue 1, the first contact entry with TagValue 2 is
                // looked up. If that entry is expanded and the item is visible, the ItemsView
                // flags of the parents are recomputed. The expression (x == 0) ? 0 : 1 maps any
                // nonzero view to 1.
                if (mciTarget.Tag == Tag.Unknown)
                {
                    if (mciTarget.TagValue == 1)
                    {
                        foreach (MCContactItem plug in mcContact.selConversations)
                        {
                            if (plug.Tag == Tag.Contact && plug.TagValue == 2)
                            {
                                if (plug.IsExpanded == true)
                                {
                                    if (mciTarget.Visibility != Visibility.Collapsed)
                                    {
                                        mciTargetParent = mciTarget.Parent;
                                        mciParent = mcContact.tvContact.ItemContainerGenerator.ContainerFromItem(mciParent) as MCContactItem;
                                        if (mciParent != null)
                                        {
                                            if (mciTargetParent.ItemsView == -1)
                                            {
                                                mciTargetParent.ItemsView = 0;

                                                mciParent.ItemsView = (mciParent.ItemsView == 0) ? 0 : 1;
                                            }
                                            else
                                            {
                                                // The parent is added to cvIContacts only for the
                                                // length of the ItemsView update. Afterwards, if
                                                // mciParent holds no sub item with the target's
                                                // GIndex, the target's parent is marked -1.
                                                mcContact.cvIContacts.Add(mciTargetParent);

                                                mciParent.ItemsView = (mciParent.ItemsView == 0) ? 0 : 1;

                                                mcContact.cvIContacts.Remove(mciTargetParent);

                                                if (mciParent.AllSubItems.FirstOrDefault((p1) => p1.GIndex == mciTarget.GIndex) == null)
                                                {
                                                    mciTargetParent.ItemsView = -1;
                                                }
                                            }
                                        }
                                    }
                                }
                                // The loop stops at the first contact entry with TagValue 2,
                                // whether or not it was expanded.
                                break;
                            }
                        }
                        mcContact.OnSelectedItemChanged();
                    }
                }
            }

            // When no card is selected in mauContact, or the selected card has a QDDate, the title
            // icon's name is refreshed if the target is the selected item itself. Without real
            // names the remark text is shown. IsRemarkChange is cleared in both cases.
            if (mauContact.cicSelected == null || mauContact.cicSelected.QDDate != null)
            {
                if (mciTarget != null && mciSelected.Key == mciTarget.Key)
                {
                    String strShowName;

                    strShowName = mcContact.ShowName;
                    if (SydaRixManager.IsRealName == false)
                    {
                        strShowName = tbOther.Text;
                    }

                    this.cmtTitle.head.cicIcon.ShowName = strShowName;
                }
                mcContact.IsRemarkChange = false;
            }

            DocumentMC docContact;
            String xmlContact;
            MCContactItem mciMail;
            ContactXD cxd;

            cxd = SydaRixManager.cxdContacts;
            // Looks up the fixed assistant contact by address, ignoring case. Only when it is
            // missing is the store reset, using the legacy reset when CompareVersion against the
            // fixed version string returns -1, and then logged and saved to contacts.xml.
            mciMail = cxd.FirstOrDefault(a => a.Address.Equals("assistant@service.example", StringComparison.OrdinalIgnoreCase));

            if (mciMail == null)
            {
                if (MCExApp.settingsMe.Default.CompareVersion("1.6.9.0") == -1)
                {
                    cxd.ResetContacts_1_6_9_0();
                }
                else
                {
                    cxd.ResetContacts();
                }

                docContact = new DocumentMC(SydaRixManager.cxdContacts.ToXmlString());
                xmlContact = docContact.GetXmlStringCN();

                mLog.Debug("EditContactInfoWindow:xmlContact:" + xmlContact);

                docContact.Save(SydaRixManager.mChatPath + @"\contacts.xml");
            }
            return;
        }

        /// <summary>
        /// Persists the edited cicOneself and then refreshes the tree. Unlike SaveRemark, it always
        /// appends the card and rewrites contacts.xml, and it does not guard EvaluateProperty
        /// against exceptions.
        /// </summary>
        private void SaveOneself()
        {
            CancellationTokenSource ctCancel;
            MCMailContact mcContact;

            mcContact = MCMailContact.mDefault;

            ctCancel = mcContact.GetNewEditMailContactPersonalCancellationTokenSource();
            ctCancel.Cancel();

            DocumentMC docContact;
            String xmlContact;
            MCContactItem mciMail;
            ContactXD cxd;

            cxd = SydaRixManager.cxdContacts;
            mciMail = cxd.FirstOrDefault(a => a.Address.Equals("assistant@service.example", StringComparison.OrdinalIgnoreCase));
            if (mciMail == null)
            {
                if (MCExApp.settingsMe.Default.CompareVersion("1.6.9.0") == -1)
                {
                    cxd.ResetContacts_1_6_9_0();
                }
                else
                {
                    cxd.ResetContacts();
                }
            }

            // Appended after any reset, so the card is part of the store that is serialised next.
            cxd.AppendContact(SydaRixManager.cicOneself);

            docContact = new DocumentMC(SydaRixManager.cxdContacts.ToXmlString());
            xmlContact = docContact.GetXmlStringCN();

            docContact.Save(SydaRixManager.mChatPath + @"\contacts.xml");

            MCContactItem mciSelected;

            mciSelected = mcContact.SelectedItem;

            MCContactItem mciSource = mciSelected;
            MCContactItem mciTarget = null;
            MCContactItem mciTargetParent;
            ObservableCollectionMC<MCContactItem> armciItem;

            mciTargetParent = mcContact.selConversations.FirstOrDefault<MCContactItem>(a => a.TagValue == 1 & a.Tag == Tag.Contact & a.TagString == "0");

            armciItem = mciTargetParent.AllSubItems;

            mciTarget = null;
            if (mciSelected.Tag == Tag.Contact)
            {
                // Here the duplicate search leaves out the selected item itself by key, so a match
                // is always a different entry that shares its QDDate.
                mciTarget = armciItem.FirstOrDefault(a => a.QDDate != null && a.QDDate == mciSource.QDDate &&
                    a.Key != mciSelected.Key);

                mciSelected.EvaluateProperty(MCContactItem.IsHiddenProperty);

                if (mciTarget == null)
                {
                    if (SydaRixManager.IsRealName == true)
                    {
                        mciSelected.Header = mciSelected.DisplayName;
                    }
                    else
                    {
                        // Without real names, the header shows Remark whenever it is non-null, so
                        // an empty Remark gives an empty header rather than DisplayName.
                        mciSelected.Header = (mciSelected.Remark == null) ? mciSelected.DisplayName : mciSelected.Remark;
                    }
                }
                else
                {
                    mciSelected.SetHideByOwner();
                }
            }

            if (mauContact.cicSelected == null || mauContact.cicSelected.QDDate != null)
            {
                if (mciTarget != null && mciSelected.Key == mciTarget.Key)
                {
                    String strShowName;

                    strShowName = mcContact.ShowName;

                    this.cmtTitle.head.cicIcon.ShowName = strShowName;
                }
                mcContact.IsRemarkChange = false;
            }
        }


        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Dragging the title row moves the window.
        /// </summary>
        private void RowDefinition_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mTitle.DragMove();
        }

        /// <summary>
        /// Keeps a phone box limited to digits, '-', '+', spaces and ASCII or full-width
        /// parentheses. Because it works through sender, any TextBox wired to it is filtered the
        /// same way. On an invalid character it removes the last character and puts the caret at
        /// the end.
        /// </summary>
        private void tbPhone0_TextChanged(object sender, TextChangedEventArgs e)
        {
            bool checkPhone(String Phone)
            {
                if (Phone == null) return true;

                return Phone.All<char>(c =>
                    c >= '0' && c <= '9' ||
                    c == '-' ||
                    c == '(' ||
                    c == ')' ||
                    c == '+' ||
                    c == '（' ||
                    c == '）'||
                    c == ' ');
            }

            // Setting Text raises TextChanged again, so the handler repeats until the text passes.
            // For example, pasting "1a23" trims to "1a2", then "1a", then "1". An empty string
            // passes, because All is true for an empty sequence.
            if (checkPhone((sender as TextBox).Text) == false)
            {
                (sender as TextBox).Text = (sender as TextBox).Text.Substring(0, (sender as TextBox).Text.Length - 1);
                (sender as TextBox).SelectionStart = (sender as TextBox).Text.Length;
            }
        }
    }
}
