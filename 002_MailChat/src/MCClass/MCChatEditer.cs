using System;
using System.Linq;

namespace MailChatControl
{
    /// <summary>
    /// 会话的编辑内容：文档，是否群发，点了内容中的链接时的 Redirect
    /// </summary>
    public class MCChatEditer
    {
        public bool IsGroup { get; set; }

        public object Document { get; set; }

        public event RedirectEventHandler Redirect;
    }

    public delegate void RedirectEventHandler(object sender, DataSourceEventArgs e);

    /// <summary>
    /// 链接的目标
    /// </summary>
    public class DataSourceEventArgs : EventArgs
    {
        public MCDataSource NavigateUri { get; set; }
    }

    /// <summary>
    /// 链接：动作与数据
    /// </summary>
    public class MCDataSource
    {
        /// <summary>
        /// 查看群信息
        /// </summary>
        public const string MCDataSourceViewGroupInfo = "ViewGroupInfo";

        public string Action { get; set; }

        public object DataSource { get; set; }
    }

    /// <summary>
    /// 会话的收发：收到的一侧
    /// </summary>
    public class MCChatSendRecved
    {
        private MCChatRecved mRecved;

        public MCChatSendRecved(MCChat mccChat)
        {
            mRecved = new MCChatRecved(mccChat);
        }

        public MCChatRecved Recved
        {
            get { return mRecved; }
        }
    }

    /// <summary>
    /// 会话收到的一侧：详情
    /// </summary>
    public class MCChatRecved
    {
        private MCChat mChat;

        public MCChatRecved(MCChat mccChat)
        {
            mChat = mccChat;
        }

        public MCChatRecved DetailInfo
        {
            get { return this; }
        }

        /// <summary>
        /// 最后收到消息的时间（没有时为0）
        /// </summary>
        public long ReceivedDate
        {
            get { return mChat.Messages.ToList().Where(m => !m.IsSelf).Select(m => m.CreateTime).DefaultIfEmpty(0).Max(); }
        }
    }
}
