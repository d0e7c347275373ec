namespace MailChatControl
{
    /// <summary>
    /// 请求的结果码与说明（0 为成功）
    /// </summary>
    public class MailControlRequestArgs
    {
        public int ResultCode { get; set; }
        public string ResultMessage { get; set; }
    }
}
