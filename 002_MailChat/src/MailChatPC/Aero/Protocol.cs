namespace MailChat
{
    /// <summary>
    /// 界面间通知的命令
    /// </summary>
    public static class Protocol
    {
        public const int COMMAND_MESSAGE_UPDATE = 1;
    }
}
