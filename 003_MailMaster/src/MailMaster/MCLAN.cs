using Newtonsoft.Json;
using System.Net.Sockets;
using System.Windows.Forms;

namespace MailChatHelper
{
    /// <summary>
    /// UDP广播数据类型
    /// </summary>
    public enum MCLANUdpMessageType
    {
        None,

        /// <summary>
        /// 向其它客户端询问，请求下载文件附件信息
        /// </summary>
        WantDownloadFile = 11001,

        /// <summary>
        /// 向询问其它客户端，是否可下载文件附件
        /// </summary>
        CanDownloadFile,
    }

    public enum MCLANTcpConnectType
    {
        None,

        /// <summary>
        /// 向其他客户端询问是否可下载附件
        /// </summary>
        DownloadFile = 2101,
    }
}
