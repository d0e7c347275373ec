using System.Collections.Generic;
using System.Linq;
using MailKit;
using MailKit.Search;

namespace PelteRo
{
    /// <summary>
    /// 一次文件夹同步的参数
    /// </summary>
    public class MCMailboxFolderParameter
    {
        private int mNewMailCount = -1;

        public MCMailboxFolderParameter(MCMailboxFolder folder)
        {
            this.folder = folder;
        }

        public MCMailboxFolder folder;
        /// <summary>
        /// 发起者
        /// </summary>
        public string Identification;
        public MessageSummaryItems fetchSummaryItem;
        public Dictionary<int, MCMailboxFolderSEQ> dictPagingInfo;

        /// <summary>
        /// 新邮件数：UID大于本地最后一封邮件的邮件（第一次读取时打开文件夹）
        /// </summary>
        public int NewMailCount
        {
            get
            {
                if (mNewMailCount < 0)
                {
                    if (!folder.Folder.IsOpen)
                    {
                        folder.Folder.Open(FolderAccess.ReadOnly);
                    }
                    mNewMailCount = folder.Folder.Search(SearchQuery.Uids(new UniqueIdRange(new UniqueId(folder.LastUID + 1), UniqueId.MaxValue))).Count(uid => uid.Id > folder.LastUID);
                }
                return mNewMailCount;
            }
        }
    }
}
