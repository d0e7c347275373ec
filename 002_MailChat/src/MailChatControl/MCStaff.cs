
/*
 * Presents a contact tree item that wraps an MCMail as MCStaffInfo. Name and mail address come
 * from the mail, falling back to an empty string when the mail or the value is null. The pinyin
 * fields come from MCMailPinyin, and the four phone fields are always empty. mStaffInfo returns
 * this object typed as the interface, which gives callers the explicitly implemented members.
 */
namespace MailChatControl
{
    public class MCStaff : EISContactTreeViewItem, MCStaffInfo
    {
        #region 属性
        private MCMail mMail;
        public MCMail Mail
        {
            get { return mMail; }
            set { mMail = value; }
        }
        #endregion

        #region 职员信息（MCStaffInfo）
        public MCStaffInfo mStaffInfo
        {
            get { return this; }
        }

        public string Name { get { return mMail == null ? "" : mMail.Name ?? ""; } }
        string MCStaffInfo.HanZiName { get { return mMail == null ? "" : mMail.Name ?? ""; } }
        string MCStaffInfo.HanZiInitial { get { return MCMailPinyin.Initial(mMail); } }
        string MCStaffInfo.PingYin { get { return MCMailPinyin.Full(mMail); } }
        string MCStaffInfo.MailAddress { get { return mMail == null ? "" : mMail.Mail ?? ""; } }
        string MCStaffInfo.Mobile { get { return ""; } }
        string MCStaffInfo.WorkMobile { get { return ""; } }
        string MCStaffInfo.Telephone { get { return ""; } }
        string MCStaffInfo.WorkTelephone { get { return ""; } }
        #endregion
    }
}
