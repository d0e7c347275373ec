namespace PelteRo
{
    /// <summary>
    /// 一页邮件的序号与UID范围
    /// </summary>
    public class MCMailboxFolderSEQ
    {
        public int Page { get; set; }
        public int MinSEQ { get; set; }
        public int MaxSEQ { get; set; }
        public uint MinUid { get; set; }
        public uint MaxUid { get; set; }
    }
}
