using System.Collections.Generic;

namespace MailChatControl
{
    /// <summary>
    /// 媒体消息的内容（消息 Json 的 Media）
    /// </summary>
    public class MCMedia
    {
        public List<MCMediaItem> Images { get; set; } = new List<MCMediaItem>();
        public List<MCMediaItem> Videos { get; set; } = new List<MCMediaItem>();
        public List<MCMediaItem> Files { get; set; } = new List<MCMediaItem>();
        public MCMediaItem card { get; set; }
        public MCMediaItem Link { get; set; }
        public MCMediaItem ConferenceRecord { get; set; }
    }
}
