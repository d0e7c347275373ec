namespace PelteRo
{
    /// <summary>
    /// SydaRix_Nativeinfo的行：网页邮箱域名与访问令牌
    /// </summary>
    public class Nativeinfo
    {
        public string DomainCn4e { get; set; }
        public string Domain { get; set; }
        public string AccessToken { get; set; }
    }
}
