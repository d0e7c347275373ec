namespace MailChatControl
{
    /// <summary>
    /// 上传类型：邮件对象的上传（以类名标识）
    /// </summary>
    public class mailobj_upload_info
    {
    }
}
