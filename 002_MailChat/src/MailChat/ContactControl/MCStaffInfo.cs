using System.Linq;

namespace MailChatControl
{
    /// <summary>
    /// 职员信息（MCStaff）：搜索用的姓名、拼音、邮箱与电话
    /// </summary>
    public interface MCStaffInfo
    {
        string Name { get; }
        string HanZiName { get; }
        string HanZiInitial { get; }
        string PingYin { get; }
        string MailAddress { get; }
        string Mobile { get; }
        string WorkMobile { get; }
        string Telephone { get; }
        string WorkTelephone { get; }
    }

    /// <summary>
    /// 邮件联系人（MCMailContact）：搜索用的昵称、拼音与邮箱
    /// </summary>
    public interface MCContactMailManage
    {
        string NickName { get; }
        string HanZiName { get; }
        string HanZiInitial { get; }
        string PingYin { get; }
        string MailAddress { get; }
    }

    /// <summary>
    /// 邮箱姓名的拼音
    /// </summary>
    public static class MCMailPinyin
    {
        /// <summary>
        /// 姓名的简拼
        /// </summary>
        public static string Initial(MCMail mcmMail)
        {
            return mcmMail == null || mcmMail.NamePinYin == null ? "" : mcmMail.NamePinYin.FirstOrDefault() ?? "";
        }

        /// <summary>
        /// 姓名的全拼
        /// </summary>
        public static string Full(MCMail mcmMail)
        {
            return mcmMail == null || mcmMail.FirstPinYin == null ? "" : mcmMail.FirstPinYin.FirstOrDefault() ?? "";
        }
    }

    /// <summary>
    /// 分页数据：总数
    /// </summary>
    public class MCPagerCollection
    {
        public MCPagerCollection(int inDataCount)
        {
            DataCount = inDataCount;
        }

        public int DataCount { get; private set; }
    }
}
