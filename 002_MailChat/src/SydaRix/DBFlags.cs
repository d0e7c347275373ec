namespace PelteRo
{
    /// <summary>
    /// 邮件的关键字标记（保存为JSON）
    /// </summary>
    public class DBFlags
    {
        public bool Forwarded { get; set; }
        public bool MDNSent { get; set; }
        public bool Junk { get; set; }
    }
}
