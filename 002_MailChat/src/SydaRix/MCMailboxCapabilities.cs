using System;

namespace PelteRo
{
    /// <summary>
    /// 服务器支持的同步扩展
    /// </summary>
    [Flags]
    public enum MCMailboxCapabilities
    {
        None = 0,
        CONDSTORE = 1,
        QRESYNC = 2,
    }
}
