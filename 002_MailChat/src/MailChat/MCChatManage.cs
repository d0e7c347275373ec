using System.Collections.Generic;
using System.Linq;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 群聊成员窗口使用的成员信息与操作
    /// </summary>
    public static class MCChatManage
    {
        /// <summary>
        /// 成员列表项的文字：名字与邮箱，群主后加“（群主）”
        /// </summary>
        public static string GetChatListViewItemContent(MCMail mcmFrom, MCMail mcmMail)
        {
            string strText = string.IsNullOrEmpty(mcmMail.Name) || mcmMail.Name == mcmMail.Mail ? mcmMail.Mail : mcmMail.Name + " <" + mcmMail.Mail + ">";
            return mcmFrom != null && mcmFrom.Mail == mcmMail.Mail ? strText + "（群主）" : strText;
        }

        /// <summary>
        /// 成员的邮箱、名字与在公司中的职务
        /// </summary>
        public static void GetIM(MCMail mcmMail, out string strMail, out string strDisplay, out List<string> listDisplay)
        {
            strMail = mcmMail.Mail;
            strDisplay = mcmMail.Name;
            listDisplay = new List<string>();
            if (mcmMail.Company != null && !string.IsNullOrEmpty(mcmMail.Company.Title))
            {
                listDisplay.Add(mcmMail.Company.Title);
            }
        }

        /// <summary>
        /// 从群中移除成员
        /// </summary>
        public static MCServerResult RemoveMailFromGroup(string strGroupId, List<MCMail> listMail)
        {
            return MCGroupManage.Instance.GroupRemoveMembers(strGroupId, listMail.ToList());
        }
    }
}
