using System;
using System.Windows;

namespace MailChat
{
    /// <summary>
    /// 窗体真实状态（任务栏最小化等）
    /// </summary>
    public interface IRealityWindowState
    {
        /// <summary>
        /// 当前窗体真实的状态改变时发生
        /// </summary>
        event EventHandler RealityWindowStateChanged;

        /// <summary>
        /// 当前窗体真实的状态
        /// </summary>
        WindowState RealityWindowState { get; set; }

        void ChanageWindowStateToMini();

        void ChanageWindowStateToMax();

        void ChanageWindowStateToNormal();

        void RealityClose();
    }
}
