namespace MailChatControl
{
    /// <summary>
    /// 群事件消息（MQTT，类型 GROUP）中的字段名：MEMBER_GROUP_* 标明事件，其值为该事件的 MessageGroup* 常量
    /// </summary>
    public class MCMessageContent
    {
        public const string MEMBER_GROUP_JOIN = "member_group_join";
        public const string MEMBER_GROUP_KICKOUT = "member_group_kickout";
        public const string MEMBER_GROUP_LEAVE = "member_group_leave";
        public const string MEMBER_GROUP_DELETE = "member_group_delete";
        public const string MEMBER_GROUP_RENAME = "member_group_rename";
        public const string MEMBER_GROUP_NOTICE = "member_group_notice";
        public const string MEMBER_GROUP_TRANSFER = "member_group_transfer";
        public const string MEMBER_GROUP_BANNED = "member_group_banned";

        public const string GroupId = "group_id";
        public const string GroupName = "group_name";
        public const string GroupNotice = "group_notice";
        public const string JOIN = "join";
        public const string KickOut = "kick_out";
        public const string TransferToName = "transfer_to_name";
        public const string TransferToMail = "transfer_to_mail";
        public const string IsGroupBanned = "is_group_banned";
        public const string BannedMembers = "banned_members";
        public const string UnBannedMembers = "unbanned_members";
    }
}
