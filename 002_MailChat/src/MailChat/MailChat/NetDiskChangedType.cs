namespace MailChat
{
    /// <summary>
    /// 本地同步文件夹中的变化
    /// </summary>
    public enum NetDiskChangedType
    {
        Created,
        Changed,
        Deleted,
        Renamed,
    }
}
