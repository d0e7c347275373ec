namespace MailChatControl
{
    /// <summary>
    /// 联系人名册中的一项
    /// </summary>
    public class MCRoster
    {
        public string Address { get; set; }
        public string Nickname { get; set; }
    }
}
