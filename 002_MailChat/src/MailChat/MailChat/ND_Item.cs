namespace MailChatControl
{
    /// <summary>
    /// 网盘根目录的信息（NetDiskControl 保留的网盘目录）
    /// </summary>
    public class ND_Item
    {
    }
}
