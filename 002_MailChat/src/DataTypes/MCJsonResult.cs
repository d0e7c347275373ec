namespace MailChatControl
{
    /// <summary>
    /// Json结果
    /// </summary>
    public class MCJsonResult
    {
        public object Data { get; set; }
    }
}
