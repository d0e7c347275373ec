namespace DragDropUpload
{
    /// <summary>
    /// 拖放与粘贴上传的数据：同 MailChat.DataObjectHandle
    /// </summary>
    public class DataObjectHandle : MailChat.DataObjectHandle { }
}
