using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel;
using System.Data.SQLite;
using System.Linq;
using System.Text.RegularExpressions;
using MailKit;
using MailKit.Search;
using Newtonsoft.Json.Linq;

namespace PelteRo
{
    /// <summary>
    /// 文件夹：账户的文件夹树、保存（M_FOLDER）、分页读取与未读数
    /// </summary>
    public partial class MCMailboxFolder
    {
        public const string InboxName = "inbox";
        public const string SQL_SELECT_FOLDER_BY_ID = "Select M_ID As ID, * From M_FOLDER Where M_ID = @ID";

        public static event Action<int> OnPageCount;
        public static event Action<string> ExceptionAlert;
        public static event Action<string> OnSyncStatusChange;
        public static event Action<IList<IMessageSummary>, Dictionary<UniqueId, bool>> OnFlagsUpdate;
        public static event Action<bool> OnCurFldRefreshFinish;
        public static event Action<IList<IMessageSummary>> OnNewMailGetNotification;

        public MCMailboxFolder(MCMailboxAccount account)
        {
            Account = account;
            AccountId = account.Id;
            MyType = MCMailboxAccount.MailFolderTypeIMAP;
        }

        public string DisplayName { get; set; }
        /// <summary>
        /// 系统文件夹名称（Inbox、Sent等），其他为文件夹名称
        /// </summary>
        public string SysName { get; set; }
        public FolderAttributes Attributes { get; set; }
        public bool IsVirtual { get; set; }
        public bool HasChildren { get; set; }
        public uint UidValidity { get; set; }
        public bool IsLocalFolder { get; set; }
        public bool IsSelectable { get; set; }
        public bool IsExist { get; set; } = true;
        public int ParentId { get; set; }
        public MCMailboxFolder Parent { get; set; }
        /// <summary>
        /// 子文件夹（按完整名称）
        /// </summary>
        public Dictionary<string, MCMailboxFolder> AllFolders { get; } = new Dictionary<string, MCMailboxFolder>();
        /// <summary>
        /// 文件夹树中的项
        /// </summary>
        public MCMailboxFolder FolderTreeItem
        {
            get { return this; }
        }
        /// <summary>
        /// 本地已同步到的HighestModSeq
        /// </summary>
        public ulong MyHighestModSeq { get; set; }

        /// <summary>
        /// 由属性得出系统名称与排序
        /// </summary>
        public void SetAttributes()
        {
            SysName = Account.GetSysFolderName(Attributes, Name);
            SortId = Account.GetFolderSortId(Attributes);
        }

        public void AddFolder(MCMailboxFolder folder)
        {
            if (folder == null || AllFolders.ContainsKey(folder.FullName))
            {
                return;
            }
            folder.Parent = this;
            folder.ParentId = Id;
            AllFolders[folder.FullName] = folder;
            Childs.Add(folder);
        }

        public List<MCMailboxFolder> LoadChildFolders()
        {
            return AllFolders.Values.ToList();
        }

        /// <summary>
        /// 保存到M_FOLDER（新文件夹插入并取得ID）
        /// </summary>
        public void Save()
        {
            if (Parent != null)
            {
                ParentId = Parent.Id;
            }
            SQLiteParameter[] parameters = new SQLiteParameter[]
            {
                new SQLiteParameter("@ID", Id), new SQLiteParameter("@ACCOUNT_ID", Account.Id), new SQLiteParameter("@PARENT_ID", ParentId),
                new SQLiteParameter("@PARENT_NAME", Parent != null ? Parent.FullName : ParentName), new SQLiteParameter("@NAME", Name),
                new SQLiteParameter("@SOURCE_NAME", SysName), new SQLiteParameter("@TYPE", MyType), new SQLiteParameter("@FULL_NAME", FullName),
                new SQLiteParameter("@FLAGS", Flags), new SQLiteParameter("@COUNT", Count), new SQLiteParameter("@UNREAD", Unread),
                new SQLiteParameter("@SHOW", Show), new SQLiteParameter("@REFRESH", Refresh), new SQLiteParameter("@REMIND", Remind),
                new SQLiteParameter("@LAST_UID", LastUID), new SQLiteParameter("@LAST_TS", LastTs), new SQLiteParameter("@CREATED_AT", CreatedAt),
                new SQLiteParameter("@LAST_ACTIVATE", LastActivate), new SQLiteParameter("@SORT_ID", SortId), new SQLiteParameter("@EXIST", IsExist),
            };
            const string strColumns = "M_ACCOUNT_ID, M_PARENT_ID, M_PARENT_NAME, M_NAME, M_SOURCE_NAME, M_TYPE, M_FULL_NAME, M_FLAGS, M_COUNT, M_UNREAD, M_SHOW, M_REFRESH, M_REMIND, M_LAST_UID, M_LAST_TS, M_CREATED_AT, M_LAST_ACTIVATE, M_SORT_ID, M_EXIST";
            string strValues = "@" + strColumns.Replace("M_", "").Replace(", ", ", @");
            if (Id == 0)
            {
                Id = MySqliteHelper.ExecuteInsert("Insert Into M_FOLDER(" + strColumns + ") Values(" + strValues + ")", parameters);
                return;
            }
            string[] columns = strColumns.Split(new string[] { ", " }, StringSplitOptions.None);
            MySqliteHelper.ExecuteNonQuery("Update M_FOLDER Set " + string.Join(", ", columns.Select(c => c + " = @" + c.Substring(2))) + " Where M_ID = @ID", parameters);
        }

        /// <summary>
        /// 从M_FOLDER的行读取；账户已登录时取得服务器上的文件夹
        /// </summary>
        public void SetFromDataRow(DataRow row)
        {
            MCMailboxFolder f = InitFromDataRow(row);
            Id = f.Id;
            AccountId = f.AccountId;
            ParentName = f.ParentName;
            Name = DisplayName = f.Name;
            SourceName = SysName = f.SourceName;
            MyType = f.MyType;
            FullName = f.FullName;
            Flags = f.Flags;
            Count = f.Count;
            Unread = f.Unread;
            Show = f.Show;
            Refresh = f.Refresh;
            Remind = f.Remind;
            LastUID = f.LastUID;
            LastTs = f.LastTs;
            CreatedAt = f.CreatedAt;
            LastActivate = f.LastActivate;
            SortId = f.SortId;
            ParentId = Convert.ToInt32(row["M_PARENT_ID"]);
            IsExist = Convert.ToBoolean(row["M_EXIST"]);
            if (IsExist && Account.CheckClient())
            {
                try
                {
                    Folder = Account.Client.GetFolder(FullName);
                    Attributes = Folder.Attributes;
                    IsSelectable = !Attributes.HasFlag(FolderAttributes.NoSelect);
                }
                catch (FolderNotFoundException)
                {
                    IsExist = false;
                }
            }
        }

        /// <summary>
        /// 关闭已打开的文件夹（再次打开时更新状态）
        /// </summary>
        public void CloseMailbox()
        {
            if (Folder != null && Folder.IsOpen)
            {
                Folder.Close();
            }
        }

        /// <summary>
        /// 按序号（从1起）取得邮件摘要；changedSince为"(CHANGEDSINCE n ...)"时只取标记在n之后改变的
        /// </summary>
        public IList<IMessageSummary> FetchFolderSummaries(MessageSummaryItems items, int min, int max, string changedSince = null)
        {
            if (!Folder.IsOpen)
            {
                Folder.Open(FolderAccess.ReadOnly);
            }
            min = Math.Max(1, min);
            max = Math.Min(Folder.Count, max);
            if (min > max)
            {
                return new List<IMessageSummary>();
            }
            if (changedSince != null)
            {
                return Folder.Fetch(min - 1, max - 1, ulong.Parse(Regex.Match(changedSince, "\\d+").Value), items);
            }
            return Folder.Fetch(min - 1, max - 1, items);
        }

        /// <summary>
        /// 读取第page页（最新的邮件在第1页）
        /// </summary>
        public void NEW_LoadMails(int page)
        {
            if (!Folder.IsOpen)
            {
                Folder.Open(FolderAccess.ReadOnly);
            }
            PageCount = (Folder.Count + Settings.PageSize - 1) / Settings.PageSize;
            int max = Folder.Count - (page - 1) * Settings.PageSize;
            IList<IMessageSummary> summaries = FetchFolderSummaries(SummaryItems, max - Settings.PageSize + 1, max);
            List<MCMailboxMail> mails = summaries.OrderByDescending(s => s.Index).Select(CompareMail).ToList();
            mAllMails = mails;
            Mails = new BindingList<MCMailboxMail>(mails);
            PageItemCount = mails.Count;
            if (mails.Count > 0)
            {
                PageMinUID = mails.Min(m => m.UID.Id);
                PageMaxUID = mails.Max(m => m.UID.Id);
                LastUID = Math.Max(LastUID, PageMaxUID);
            }
            Count = Folder.Count;
            MyHighestModSeq = Folder.HighestModSeq;
            RefreshUnread(summaries);
        }

        /// <summary>
        /// 更新邮件的标记与文件夹的未读数
        /// </summary>
        public void RefreshUnread(IList<IMessageSummary> summaries)
        {
            foreach (IMessageSummary summary in summaries.Where(s => s.Flags.HasValue))
            {
                MCMailboxMail mail = mAllMails.FirstOrDefault(m => m.UID == summary.UniqueId);
                if (mail != null)
                {
                    mail.Flags = summary.Flags;
                    mail.MailFlags = MCCommon.ParseMessageFlags(summary.Flags.Value);
                }
            }
            Unread = Folder.Search(SearchQuery.NotSeen).Count;
            OnPropertyChanged("FolderTreeHeader");
        }

        /// <summary>
        /// 账户的收件箱（account为账户的用户名）
        /// </summary>
        public static MCMailboxFolder GetDefaultFolder(string account)
        {
            MCMailboxAccount acc = MCMailbox.Instance.AllAccounts.Values.Concat(MCMailbox.Instance.SourceAccounts ?? new List<MCMailboxAccount>()).FirstOrDefault(a => a.User == account);
            if (acc == null)
            {
                return null;
            }
            return acc.SourceFolders.FirstOrDefault(f => f.Attributes.HasFlag(FolderAttributes.Inbox)) ?? acc.SourceFolders.FirstOrDefault(f => InboxName.Equals(f.FullName?.ToLower()));
        }

        /// <summary>
        /// 分页的序号范围：最新的n封邮件，每页pageSize封；isAll时为整个文件夹，至多n页
        /// </summary>
        public static Dictionary<int, MCMailboxFolderSEQ> GenerateFetchSEQ(int count, int pageSize, int n, bool isAll)
        {
            Dictionary<int, MCMailboxFolderSEQ> pages = new Dictionary<int, MCMailboxFolderSEQ>();
            int min = isAll ? 1 : Math.Max(1, count - n + 1);
            for (int page = 1; count - (page - 1) * pageSize >= min && (!isAll || page <= n); page++)
            {
                int max = count - (page - 1) * pageSize;
                pages[page] = new MCMailboxFolderSEQ { Page = page, MaxSEQ = max, MinSEQ = Math.Max(min, max - pageSize + 1) };
            }
            return pages;
        }
    }
}
