namespace MailChatControl
{
    /// <summary>
    /// 登录用户的一个邮箱与它上面任一在线的设备（没有时为 null）
    /// </summary>
    public class MCClientMail
    {
        public string Mail { get; set; }
        public MCClient AnyDevice { get; set; }
    }
}
