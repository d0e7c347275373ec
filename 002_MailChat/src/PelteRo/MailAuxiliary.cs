using System;
using System.Linq;
using DnsClient;

namespace PelteRo
{
    /// <summary>
    /// 域名的MX与CNAME记录（DnsClient）：Domain=域名;Host=记录指向的主机;Email=该主机的邮箱域名，没有记录时为空
    /// </summary>
    public static class MailAuxiliary
    {
        public static string DNSDomainMx(string strDomain)
        {
            return Query(strDomain, QueryType.MX, r => ((DnsClient.Protocol.MxRecord)r).Exchange.Value);
        }

        public static string DNSDomainCName(string strDomain)
        {
            return Query(strDomain, QueryType.CNAME, r => ((DnsClient.Protocol.CNameRecord)r).CanonicalName.Value);
        }

        private static string Query(string strDomain, QueryType qtType, Func<DnsClient.Protocol.DnsResourceRecord, string> funHost)
        {
            if (string.IsNullOrWhiteSpace(strDomain))
            {
                return "";
            }
            try
            {
                DnsClient.Protocol.DnsResourceRecord record = new LookupClient().Query(strDomain, qtType).Answers.FirstOrDefault(r => r.RecordType == (DnsClient.Protocol.ResourceRecordType)qtType);
                if (record == null)
                {
                    return "";
                }
                string strHost = funHost(record).TrimEnd('.');
                string[] parts = strHost.Split('.');
                return "Domain=" + strDomain + ";Host=" + strHost + ";Email=" + string.Join(".", parts.Skip(Math.Max(0, parts.Length - 2)));
            }
            catch (Exception ex)
            {
                Tools.Log.Error("DNS " + strDomain + ": " + ex.Message);
                return "";
            }
        }
    }
}
