namespace MailChatControl
{
    /// <summary>
    /// OSS 分片上传的设置
    /// </summary>
    public static class OSSConfig
    {
        /// <summary>
        /// 分片大小（MCMediaItem.ChunkSize 为其序号）的文字
        /// </summary>
        public static readonly string[] MULTI_UPLOAD_CHUNKSIZESTRING = { "未传输", "分片 100KB", "分片 1MB", "分片 10MB" };
    }
}
