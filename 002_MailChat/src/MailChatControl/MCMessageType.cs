namespace MailChatControl
{
    /// <summary>
    /// 消息类型
    /// </summary>
    public enum MCMessageType
    {
        None,
        ChatText,
        ChatImage,
        ChatEmoji,
        ChatFile,
        ChatCommand,
        ChatVoice,
        ChatVFS,
        ChatApply,
        ChatNotice,
        HINT,
        NOTICE,
        JITTER,
        REPEAL,
        COPY,
        GROUP_SETTING,
        UNIT,
        GROUP,
        Image,
        GroupMessage,
        All,
        GROUP_SETTING_UPDATED,
        /// <summary>
        /// 名片、链接、会议记录、会议邀请（MCMessageMedia，MCMessageTypeStatus）
        /// </summary>
        ChatCard,
        ChatLink,
        ChatConferenceRecord,
        ChatInviteConference,
        /// <summary>
        /// 反馈、单个显示的提醒（MCMessageFeedBack、MCMessageShowHint：类型取自类名）
        /// </summary>
        FEEDBACK,
        SHOWHINT,
    }
}
