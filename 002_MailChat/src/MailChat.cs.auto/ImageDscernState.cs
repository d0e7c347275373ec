namespace MailChatControl
{
    /// <summary>
    /// 图片文字识别状态（保存在图片表的 DSCERN_STATE 列）
    /// </summary>
    public enum ImageDscernState
    {
        NULL,
        DSCERNING,
        DSCERNED,
    }
}
