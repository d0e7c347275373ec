namespace PelteRo
{
    /// <summary>
    /// SydaRix_ServerHost的行：网页邮箱语言与地址
    /// </summary>
    public class SiteSetting
    {
        public string Language { get; set; }
        public string Domain { get; set; }
        public string EisHost { get; set; }
        public string DomainCn4e { get; set; }
        public bool IsBeiAn { get; set; }
        public string RealDomain { get; set; }
        public string ServerHostAddress { get; set; }
        public string ServerApiHost { get; set; }
        public string ServerApiFrontHost { get; set; }
    }
}
