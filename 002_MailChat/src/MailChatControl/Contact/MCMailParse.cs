using System.Collections.Generic;
using System.Linq;

namespace MailChatControl
{
    /// <summary>
    /// 从邮箱数据取名称、域名、职位、电话
    /// </summary>
    public static class MCMailParse
    {
        public static string GetMailName(MCMail mcmMail)
        {
            if (mcmMail == null)
            {
                return null;
            }
            return string.IsNullOrEmpty(mcmMail.Name) ? mcmMail.Mail : mcmMail.Name;
        }

        public static string GetDomain(string strAddress)
        {
            string strPrefix;
            return string.IsNullOrEmpty(strAddress) ? null : StringHelper.GetDomain(strAddress, out strPrefix);
        }

        public static string GetPostion(MCMailHead mhHead)
        {
            return mhHead == null ? null : mhHead.Position;
        }

        /// <summary>
        /// 通讯录里的公司电话（多个以空格、逗号或分号分隔）
        /// </summary>
        public static List<string> GetCompanyPhone(MCMail mcmMail)
        {
            if (mcmMail == null || mcmMail.Company == null || string.IsNullOrEmpty(mcmMail.Company.EISPhone))
            {
                return null;
            }
            return mcmMail.Company.EISPhone.Split(new char[] { ' ', ',', ';', '，', '；' }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
        }
    }
}
