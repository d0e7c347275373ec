namespace MailChatControl
{
    /// <summary>
    /// 账号：登录的邮箱
    /// </summary>
    public class MCAccount
    {
        private string mId;
        public string Id
        {
            get { return mId; }
        }

        public MCAccount(string strId)
        {
            mId = strId;
        }

        /// <summary>
        /// 登录的账号
        /// </summary>
        public static MCAccount Default
        {
            get { return new MCAccount(GetDefaultAccountId()); }
        }

        /// <summary>
        /// 登录账号的邮箱，未登录时为 null
        /// </summary>
        public static string GetDefaultAccountId()
        {
            MCMail mcmMail = DataManager.Instance.MMail;
            return mcmMail == null ? null : mcmMail.Mail;
        }

        /// <summary>
        /// 账号是否为群的成员
        /// </summary>
        public bool IsGroup(string strGroupId)
        {
            MCGroup mcgGroup = MCGroup.MCGroupFromId(strGroupId);
            return mcgGroup != null && mcgGroup.IsMember(mId);
        }
    }
}
