namespace MailChatControl
{
    /// <summary>
    /// 邮箱的发信服务器
    /// </summary>
    public class MCMailSmtp
    {
        private string mServer;
        public string Server
        {
            get { return mServer; }
            set { mServer = value; }
        }
    }
}
