namespace MailChatControl
{
    /// <summary>
    /// 会话的参与者
    /// </summary>
    public class ChatParticipant
    {
        public string ParticipantId { get; set; }
    }
}
