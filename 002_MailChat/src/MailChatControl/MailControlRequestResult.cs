namespace MailChatControl
{
    /// <summary>
    /// 上传请求的结果
    /// </summary>
    public class MailControlRequestResult
    {
        public bool IsError { get; set; }
        public MailControlRequestArgs requestArgs { get; } = new MailControlRequestArgs();
    }
}
