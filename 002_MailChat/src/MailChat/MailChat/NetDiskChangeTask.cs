using System;

namespace MailChat
{
    /// <summary>
    /// 待同步到网盘的一个变化
    /// </summary>
    public class NetDiskChangeTask
    {
        public bool IsFile { get; set; }
        /// <summary>
        /// 本地路径
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// 改名前的本地路径
        /// </summary>
        public string OldPath { get; set; }
        public NetDiskChangedType ChangeType { get; set; }
        public DateTime Time { get; set; }
    }
}
