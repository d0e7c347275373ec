using System.Collections.Generic;
using MailChatControl.Transmit;

namespace MailChatControl
{
    /// <summary>
    /// 媒体消息的一项：图片、视频（及其封面）、文件、名片（及其邮箱）、链接或会议记录
    /// </summary>
    public class MCMediaItem
    {
        public string Name { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// 时间戳（毫秒）
        /// </summary>
        public long TimeStamp { get; set; }
        /// <summary>
        /// 已下载到本地
        /// </summary>
        public bool Download { get; set; }
        public string LocalPath { get; set; }
        public string Url { get; set; }

        /// <summary>
        /// 远程地址（同 Url）
        /// </summary>
        public string RemoteUrl
        {
            get { return Url; }
        }

        /// <summary>
        /// 正在传输
        /// </summary>
        public bool Isloading
        {
            get { return State == TransmitState.TRANSMITTING; }
        }
        public long Size { get; set; }
        /// <summary>
        /// 分片大小的序号（OSSConfig.MULTI_UPLOAD_CHUNKSIZESTRING）
        /// </summary>
        public int ChunkSize { get; set; }
        public TransmitState State { get; set; }
        /// <summary>
        /// 视频的封面
        /// </summary>
        public MCMediaItem Cover { get; set; }
        /// <summary>
        /// 链接的域名
        /// </summary>
        public string Domain { get; set; }
        /// <summary>
        /// 名片的邮箱（每项的 Email）
        /// </summary>
        public List<MCMediaItem> Emails { get; set; } = new List<MCMediaItem>();
        public string Email { get; set; }
        public string ConferenceName { get; set; }
        public string ConferenceTime { get; set; }
    }
}
