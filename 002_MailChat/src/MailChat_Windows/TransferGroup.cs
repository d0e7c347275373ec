using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 转让这个群的窗口
    /// </summary>
    public class TransferGroup : TransferGroupWindow
    {
        public TransferGroup(MCGroup mcgGroup)
        {
            MCChatGroup mccgGroup = MCChatGroup.GetMCChatGroup(mcgGroup);
            Chat = mccgGroup;
            SetMails(mccgGroup.AllMails());
        }
    }
}
