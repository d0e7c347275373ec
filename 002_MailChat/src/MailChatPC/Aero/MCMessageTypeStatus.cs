namespace MailChatControl
{
    /// <summary>
    /// 媒体消息的类型（MCMessage.MessageType 的值）
    /// </summary>
    public static class MCMessageTypeStatus
    {
        public const MCMessageType TEXT = MCMessageType.ChatText;
        public const MCMessageType SYNCTEXT = MCMessageType.COPY;
        public const MCMessageType IMAGE = MCMessageType.ChatImage;
        public const MCMessageType VIDEO = MCMessageType.ChatVFS;
        public const MCMessageType AUDIO = MCMessageType.ChatVoice;
        public const MCMessageType FILE = MCMessageType.ChatFile;
        public const MCMessageType NOTIFICATION = MCMessageType.ChatNotice;
        public const MCMessageType CARD = MCMessageType.ChatCard;
        public const MCMessageType LINK = MCMessageType.ChatLink;
        public const MCMessageType CONFERENCERECORD = MCMessageType.ChatConferenceRecord;
        public const MCMessageType INVITECONFERENCE = MCMessageType.ChatInviteConference;
    }
}
