namespace PelteRo
{
    /// <summary>
    /// 发信服务器的验证方式
    /// </summary>
    public enum SmtpVerificationType
    {
        SameAsImap,
        None,
        Custom,
    }
}
