using System;
using System.Linq;
using MailChatControl;

namespace SydaRix
{
    /// <summary>
    /// SydaRix 的全局对象：群、连接、联系人文件
    /// </summary>
    public static class SydaRixManager
    {
        /// <summary>
        /// 群的管理
        /// </summary>
        public static MCGroupManage mGroupManager
        {
            get { return MCGroupManage.Instance; }
        }

        /// <summary>
        /// 网络连接（MQTT）的管理
        /// </summary>
        public static MCMqttManage mLinkNetManager
        {
            get { return MCMqttManage.Instance; }
        }

        /// <summary>
        /// 用户数据目录（联系人文件 contacts.xml、头像 adata\conpics 在此）
        /// </summary>
        public static string mChatPath
        {
            get { return AppConfig.UserProfile; }
        }

        /// <summary>
        /// 联系人显示实名（备注在括号外）
        /// </summary>
        public static bool IsRealName = false;

        /// <summary>
        /// 正在编辑的联系人
        /// </summary>
        public static MCContactItem cicOneself;

        /// <summary>
        /// 正在编辑的头像（编辑头像窗口的头像控件显示它）
        /// </summary>
        public static MCIcon mciEditIcon;

        private static ContactXD mContacts;
        /// <summary>
        /// 联系人文件中的联系人
        /// </summary>
        public static ContactXD cxdContacts
        {
            get { return mContacts ?? (mContacts = ContactXD.Load(mChatPath + @"\contacts.xml")); }
        }

        /// <summary>
        /// 座机电话的格式：去掉空格，括号用半角；不足 7 位数字时不是电话（null）
        /// </summary>
        public static string GetFormatPhone(string strPhone)
        {
            strPhone = strPhone.Replace(" ", "").Replace('（', '(').Replace('）', ')');
            return strPhone.Count(Char.IsDigit) >= 7 ? strPhone : null;
        }

        /// <summary>
        /// 编辑联系人信息（或备注）：联系人取自联系人树、联系人文件，都没有时取自邮箱，并选中在联系人树中；确定后写入联系人文件
        /// </summary>
        public static void ShowEditContactInfo(MCMail mcmMail, bool blnRemark)
        {
            MCMailContact mcContact = MCMailContact.mDefault;
            MCContactItem mciRoot = mcContact.selConversations.FirstOrDefault(a => a.Tag == WindowMC.Tag.Contact && a.TagValue == 1);
            if (mciRoot == null)
            {
                mciRoot = new MCContactItem { Tag = WindowMC.Tag.Contact, TagValue = 1, TagString = "0", Key = "0", Header = "联系人" };
                mcContact.selConversations.Add(mciRoot);
            }

            Func<MCContactItem, bool> fnMail = a => String.Equals(a.Key, mcmMail.Mail, StringComparison.OrdinalIgnoreCase);
            cicOneself = mciRoot.AllSubItems.FirstOrDefault(fnMail) ?? cxdContacts.FirstOrDefault(fnMail);
            if (cicOneself == null)
            {
                MCMailCompany mccCompany = mcmMail.Company ?? new MCMailCompany(mcmMail);
                cicOneself = new MCContactItem { Key = mcmMail.Mail, Name = mcmMail.Name, CompanyName = mccCompany.CCompany, Department = mccCompany.CDepartment,
                    Title = mccCompany.CTitle, Phone = mccCompany.CPhone, Address = mccCompany.CAddress ?? "", EnterpriseAccount = mcmMail.IsCompany ? mcmMail.Domain : null };
            }
            if (cicOneself.Parent == null)
            {
                cicOneself.Parent = mciRoot;
                mciRoot.AllSubItems.Add(cicOneself);
            }
            mcContact.SelectedItem = cicOneself;

            EditContactInfoWindow eciw = new EditContactInfoWindow();
            eciw.Remark = blnRemark;
            eciw.DataContext = mcmMail;
            eciw.ShowDialog();
        }
    }
}
