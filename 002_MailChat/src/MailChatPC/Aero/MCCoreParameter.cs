using System;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 媒体文件对话框的参数：开始与完成传输时的通知，对话框事件的注册号
    /// </summary>
    public class MCCoreParameter
    {
        public Action<MCMessageMedia> DelegateFrameWork;
        public Action<MCMessageMedia> DelegateTransmitFinish;
        public uint EventCookie;
    }
}
