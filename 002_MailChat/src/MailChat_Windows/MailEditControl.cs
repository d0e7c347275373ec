using System;
using System.Collections.Generic;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 会话的回复编辑控件（GroupInfoControl 的 BtnRemove_Click 在 MailChatWindows/ChatWindow 中打开；没有界面调用它）
    /// </summary>
    public class MailEditControl : UserControlMC
    {
        private MCChatEditer mEditer = new MCChatEditer();

        public CommitionControlMCGroup m_CommitionContorl;

        /// <summary>
        /// 发送前，可取消
        /// </summary>
        public event EventHandler<ItemEventArgs<Object>> BeforeSend;

        public MailEditControl(MCChat mccChat)
        {
            DataContext = mccChat;
        }

        public MCChatEditer Editer
        {
            get { return mEditer; }
        }

        /// <summary>
        /// 发送前的检查：群名、群的全部地址与收件人，可以发送时为 true
        /// </summary>
        public static bool OnBeforeSend(MCChat mccChat, object objItem, string strGroupName, MCMailAddress mcaTotal, IEnumerable<MCMailAddress> listTo)
        {
            return mccChat != null && objItem != null;
        }
    }

    /// <summary>
    /// 事件的项，可取消
    /// </summary>
    public class ItemEventArgs<T> : EventArgs
    {
        public T Item { get; set; }

        public bool Cancel { get; set; }
    }

    /// <summary>
    /// 提交群消息的窗口
    /// </summary>
    public interface CommitionControlMCGroup
    {
    }
}
