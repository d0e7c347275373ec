using System;
using Tools;

namespace MailChat
{
    /// <summary>
    /// 打开群：由聊天模块（处理 ShowGroupRequested）打开该群的会话
    /// </summary>
    public static class GroupWindow
    {
        public static event EventHandler<EventArgs<string>> ShowGroupRequested;

        public static void ShowGroup(string strGroupId)
        {
            ShowGroupRequested?.Invoke(null, new EventArgs<string>(strGroupId));
        }
    }
}
