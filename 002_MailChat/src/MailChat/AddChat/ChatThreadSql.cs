using System.Collections.Generic;
using System.Linq;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 会话成员的变更：群聊在群中加入（或移除）成员，其他会话与选中的联系人建成新的群聊
    /// </summary>
    public class ChatThreadSql
    {
        public MCServerResult UpdateChatMail(MCChat mccChat, IList<MCMail> listMail, bool blnAdd)
        {
            MCChatGroup mccgChat = mccChat as MCChatGroup;
            if (mccgChat != null && mccgChat.Group != null)
            {
                return blnAdd
                    ? MCGroupManage.Instance.GroupAddMembers(mccgChat.Group.Id, mccgChat.Group.Name, listMail.Where(m => !mccgChat.Group.IsMember(m.Email)).ToList())
                    : MCGroupManage.Instance.GroupRemoveMembers(mccgChat.Group.Id, listMail.ToList());
            }
            List<MCMail> listMembers = mccChat.MailList.Concat(listMail).GroupBy(m => m.Email).Select(g => g.First()).ToList();
            return MCGroupManage.Instance.CreateChatGroup("", listMembers);
        }
    }
}
