namespace MailChatControl
{
    /// <summary>
    /// 名片消息：名字与邮箱
    /// </summary>
    public class MCMessageCard : MCMessage
    {
        public string Email { get; set; }
    }
}
