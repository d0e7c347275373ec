namespace MailChatControl
{
    /// <summary>
    /// 联系人分组中的邮箱：带其联系人项
    /// </summary>
    public class MCGroupMail : MCMail
    {
        public MCMailContact MailContact { get; set; }
    }
}
