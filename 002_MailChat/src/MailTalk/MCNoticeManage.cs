using System;
using System.Collections.ObjectModel;
using MailChatControl;
using Newtonsoft.Json.Linq;

namespace MailTalk
{
    /// <summary>
    /// 系统通知列表：从服务器分页读取
    /// </summary>
    public class MCNoticeManage
    {
        private const int PAGE_COUNT = 20;

        /// <summary>
        /// 已读取的通知（最新的在前）
        /// </summary>
        public ObservableCollection<MCNotice> Datas { get; } = new ObservableCollection<MCNotice>();

        /// <summary>
        /// 一次读取结束
        /// </summary>
        public event EventHandler OnLoadedCallBack;

        /// <summary>
        /// 1：服务器上的通知已全部读取
        /// </summary>
        public int TotalPageFlagBool { get; private set; }

        /// <summary>
        /// 列表已初始化（全部读取后由通知窗口设置）
        /// </summary>
        public bool IsInit { get; set; }

        /// <summary>
        /// 读取的状态
        /// </summary>
        public MCThreadState ThreadState { get; private set; } = MCThreadState.End;

        /// <summary>
        /// 读取下一页（blnMore 为 false 时从头读取）；返回是否读取成功
        /// </summary>
        public bool LoadMore(bool blnMore)
        {
            ThreadState = MCThreadState.Start;
            try
            {
                if (blnMore == false)
                {
                    Datas.Clear();
                    TotalPageFlagBool = 0;
                }
                MCServerResult<JObject> mcsrResult = (MCServerResult<JObject>)MCServer.Instance.GetSystemNotices(PAGE_COUNT, Datas.Count);
                if (mcsrResult.isSucceed == false)
                {
                    return false;
                }
                foreach (JObject joNotice in mcsrResult.obj["notices"])
                {
                    Datas.Add(new MCNotice
                    {
                        Id = (string)joNotice["id"],
                        Subject = (string)joNotice["subject"],
                        HtmlContent = (string)joNotice["content"],
                        Datatype = (int)joNotice["datatype"],
                        Type = (int)joNotice["type"],
                    });
                }
                TotalPageFlagBool = Datas.Count >= (int)mcsrResult.obj["total"] ? 1 : 0;
            }
            finally
            {
                ThreadState = MCThreadState.End;
            }
            EventHandler handler = OnLoadedCallBack;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
            return true;
        }
    }
}
