namespace MailChatControl
{
    /// <summary>
    /// 界面与账号的参数
    /// </summary>
    public class MCBoostProperty
    {
        /// <summary>
        /// 聊天记录一页的消息数
        /// </summary>
        public int GetPageSize()
        {
            return 20;
        }

        /// <summary>
        /// 邮箱的账号
        /// </summary>
        public MCAccount GetCurrent(string strAccountId)
        {
            return new MCAccount(strAccountId);
        }
    }
}
