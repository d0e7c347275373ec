using System;
using MailKit;

namespace PelteRo
{
    /// <summary>
    /// 邮件同步的设置
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// 邮件摘要的字段
        /// </summary>
        public static readonly MessageSummaryItems MessageSummaryItems = MessageSummaryItems.UniqueId | MessageSummaryItems.Flags | MessageSummaryItems.Envelope | MessageSummaryItems.InternalDate | MessageSummaryItems.Size | MessageSummaryItems.PreviewText;
        /// <summary>
        /// 邮件摘要的字段（不包含正文与头部）
        /// </summary>
        public static readonly MessageSummaryItems MessageSummaryItemsWithoutBody = MessageSummaryItems.UniqueId | MessageSummaryItems.Flags | MessageSummaryItems.Envelope | MessageSummaryItems.InternalDate | MessageSummaryItems.Size;

        /// <summary>
        /// 每页邮件数
        /// </summary>
        public static int PageSize
        {
            get { return MCMailbox.Instance.PageSize; }
        }

        public static void Log(Exception ex)
        {
            Tools.Log.Error(ex.ToString());
        }
    }
}
