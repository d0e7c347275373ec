using System;
using System.Collections.Generic;
using System.Linq;
using MailKit;
using System.Windows.Threading;
using MailKit.Search;
using System.Windows.Controls;
using System.Threading;
using System.Threading.Tasks;
using System.Data;
using System.Data.SQLite;
using System.Net.Sockets;
using System.Windows;
using System.ComponentModel;
using Newtonsoft.Json.Linq;
using System.Text;
using Tools;
using MailChatControl;
using MimeKit;
using System.IO;

namespace PelteRo
{
    public partial class MCMailboxFolder : NotifyPropertyClass
    {
        /// <summary>
        /// 邮箱账户
        /// </summary>
        MCMailboxAccount _account;
        /// <summary>
        /// 文件夹类型（非MailKit）
        /// </summary>
        String _mailFolderType;
        /// <summary>
        /// 文件夹对象
        /// </summary>
        MailKit.IMailFolder mFolder;
        /// <summary>
        /// 当前页
        /// </summary>
        int mCurrentPage = 1;
        /// <summary>
        /// 总页数
        /// </summary>
        int mPageCount = 1;

        /// <summary>
        /// 子文件夹
        /// </summary>
        public List<MCMailboxFolder> SubFolders = new List<MCMailboxFolder>();

        BindingList<MCMailboxFolder> mFolders = new BindingList<MCMailboxFolder>();
        List<MCMailboxMail> mAllMails = new List<MCMailboxMail>();
        BindingList<MCMailboxMail> mMails = new BindingList<MCMailboxMail>();

        /// <summary>
        /// Summary字段集
        /// </summary>
        public MessageSummaryItems SummaryItems = Settings.MessageSummaryItems;
        /// <summary>
        /// Summary字段集（不包含正文与头部）！
        /// </summary>
        public MessageSummaryItems SummaryItemsWithoutBody = Settings.MessageSummaryItemsWithoutBody;

        #region Mysql字段

        /// <summary>
        /// 文件夹ID
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 所属账户
        /// </summary>
        public int AccountId { get; set; }
        /// <summary>
        /// 排序ID
        /// </summary>
        public int SortId { get; set; }
        /// <summary>
        /// 文件夹名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 文件夹名称（未修改过的原始名称）
        /// </summary>
        public string SourceName { get; set; }
        /// <summary>
        /// 完整名称
        /// </summary>
        public string FullName { get; set; }
        /// <summary>
        /// 父级文件夹名称
        /// </summary>
        public string ParentName { get; set; }
        /// <summary>
        /// 文件夹附加数据   数据类型：JSON
        /// </summary>
        public string Flags { get; set; }

        /// <summary>
        /// 邮件总数
        /// </summary>
        public int Count { get; set; }
        /// <summary>
        /// 未读邮件数
        /// </summary>
        public int Unread { get; set; }
        /// <summary>
        /// 是否显示
        /// </summary>
        public bool Show { get; set; } = true;
        /// <summary>
        /// 是否刷新
        /// </summary>
        public bool Refresh { get; set; } = true;
        /// <summary>
        /// 是否提示
        /// </summary>
        public bool Remind { get; set; } = true;
        /// <summary>
        /// 最新邮件时间戳
        /// </summary>
        public long LastTs { get; set; }
        /// <summary>
        /// 创建时间戳
        /// </summary>
        public long CreatedAt { get; set; }
        /// <summary>
        /// 本地最后一封邮件的UID
        /// </summary>
        public uint LastUID { get; set; }
        /// <summary>
        /// 最后访问时间
        /// </summary>
        public long LastActivate { get; set; }
        /// <summary>
        /// 当前页面最小UID
        /// </summary>
        public uint PageMinUID { get; set; } = uint.MaxValue;
        /// <summary>
        /// 当前页面最大UID
        /// </summary>
        public uint PageMaxUID { get; set; } = uint.MinValue;
        /// <summary>
        /// 当前页面邮件数量
        /// </summary>
        public int PageItemCount { get; set; }

        #endregion

        #region UI属性

        public string FolderTreeHeader
        {
            get { return $"{Name} ({Unread})"; }
        }

        #endregion

        /// <summary>
        /// 账户选择器 （不包含账户可以选择）
        /// </summary>
        public MCMailboxAccount Account
        {
            get
            {
                return _account;
            }
            set
            {
                _account = value;
            }
        }
        /// <summary>
        /// 文件夹类型
        /// </summary>
        public String MyType
        {
            get
            {
                return _mailFolderType;
            }
            set
            {
                _mailFolderType = value;
            }
        }
        /// <summary>
        /// Mail文件夹对象
        /// </summary>
        public IMailFolder Folder
        {
            get
            {
                return mFolder;
            }
            set
            {
                mFolder = value;

                if (mFolder != null)
                {
                    FullName = mFolder.FullName;
                }
            }
        }
        /// <summary>
        /// 当前页数
        /// </summary>
        public int CurrentPage
        {
            get
            {
                return mCurrentPage;
            }
            set
            {
                if (value < 1)
                {
                    value = 1;
                }

                if (value != mCurrentPage)
                {
                    mCurrentPage = value;

                    LoadMail();
                }
            }
        }
        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount
        {
            get
            {
                return mPageCount;
            }
            set
            {
                if (value < 1)
                {
                    value = 1;
                }

                if (value != mPageCount)
                {
                    mPageCount = value;

                    if (OnPageCount != null && mPageCount > 1) OnPageCount(mPageCount);
                }
            }
        }
        /// <summary>
        /// 所有子文件夹
        /// </summary>
        public BindingList<MCMailboxFolder> Childs
        {
            get
            {
                return mFolders;
            }
            set
            {
                if (value != mFolders)
                {
                    mFolders = value;
                    OnPropertyChanged("Childs");
                }
            }
        }
        /// <summary>
        /// 文件夹内所有邮件
        /// </summary>
        public BindingList<MCMailboxMail> Mails
        {
            get
            {
                return mMails;
            }
            set
            {
                if (value != mMails)
                {
                    mMails = value;
                    OnPropertyChanged("Mails");
                }
            }
        }

        /// <summary>
        /// 刷新分页
        /// </summary>
        public void RefreshPaging()
        {
            if (this.FolderTreeItem == null) return;

            if (!(this.FolderTreeItem.Folder is MailKit.UniqueIdMap))
            {
                this.PageCount = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(this.Folder.Fetch(0, -1, SummaryItems).Count) / Settings.PageSize));
            }
        }
        /// <summary>
        /// 数据更新
        /// 检查是否有新邮件，是否需要刷新邮件列表
        /// </summary>
        public void DataChange()
        {
            NEW_CheckNewMail();
        }

        /// <summary>
        /// 读取邮件
        /// </summary>
        public void LoadMail()
        {
            switch (MyType)
            {
                case MCMailboxAccount.MailFolderTypePush:
                case MCMailboxAccount.MailFolderTypeVirtual:
                    break;
                case MCMailboxAccount.MailFolderTypeIMAPWindow:
                    break;
                case MCMailboxAccount.MailFolderTypeIMAP:
                    break;
                default:
                    NEW_LoadMails(CurrentPage);
                    break;
            }
        }

        /// <summary>
        /// 从数据库行实例化
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public static MCMailboxFolder InitFromDataRow(DataRow row)
        {
            MCMailboxFolder folder = new MCMailboxFolder();
            folder.Id = Convert.ToInt32(row["M_ID"]);
            folder.AccountId = Convert.ToInt32(row["M_ACCOUNT_ID"]);
            folder.ParentName = Convert.ToString(row["M_PARENT_NAME"]);
            folder.Name = Convert.ToString(row["M_NAME"]);
            folder.SourceName = Convert.ToString(row["M_SOURCE_NAME"]);
            folder.MyType = (Convert.ToString(row["M_TYPE"]));
            folder.FullName = Convert.ToString(row["M_FULL_NAME"]);
            folder.Flags = Convert.ToString(row["M_FLAGS"]);
            folder.Count = Convert.ToInt32(row["M_COUNT"]);
            folder.Unread = Convert.ToInt32(row["M_UNREAD"]);
            folder.Show = Convert.ToBoolean(row["M_SHOW"]);
            folder.Refresh = Convert.ToBoolean(row["M_REFRESH"]);
            folder.Remind = Convert.ToBoolean(row["M_REMIND"]);
            folder.LastUID = Convert.ToUInt32(row["M_LAST_UID"]);
            folder.LastTs = Convert.ToInt64(row["M_LAST_TS"]);
            folder.CreatedAt = Convert.ToInt64(row["M_CREATED_AT"]);
            folder.LastActivate = Convert.ToInt64(row["M_LAST_ACTIVATE"]);
            folder.SortId = Convert.ToInt32(row["M_SORT_ID"]);

            return folder;
        }

        public void Test()
        {
            IList<UniqueId> uids = this.Folder.Search(SearchQuery.All.And(SearchQuery.DeliveredAfter(DateTime.Today)), System.Threading.CancellationToken.None);

            this.Folder.AddFlags(uids,MessageFlags.Seen,true);
        }

        /// <summary>
        /// 异步方式获取邮件信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public MimeMessage GetMessageAsync(UniqueId id)
        {
            MimeMessage message = null;
            Task task = Task.Factory.StartNew(() =>
            {
                try
                {
                    if (this.Folder.IsOpen == false)
                    {
                        this.Folder.Open(FolderAccess.ReadOnly);
                    }

                    switch (this.MyType)
                    {
                        case MCMailboxAccount.MailFolderTypeExchange:
                            message = this.Folder.GetMessage(id);
                            break;
                        default:
                            message = this.Folder.GetMessage(id);
                            break;
                    }
                }
                catch (UnauthorizedAccessException uex)
                {
                    Settings.Log(uex);
                    if (ExceptionAlert != null) ExceptionAlert(uex.Message);
                }
                catch (InvalidOperationException ioex)
                {
                    Settings.Log(ioex);
                    if (ExceptionAlert != null) ExceptionAlert(ioex.Message);
                }
                catch (AggregateException ae)
                {
                    Settings.Log(ae);
                    if (ExceptionAlert != null) ExceptionAlert(ae.Message);
                }
                catch (SocketException st)
                {
                    Settings.Log(st);
                    if (ExceptionAlert != null) ExceptionAlert(st.Message);
                }
                catch (Exception ex)
                {
                    Settings.Log(ex);
                    if (ExceptionAlert != null) ExceptionAlert(ex.Message);
                }
            });

            task.Wait();

            return message;
        }
        public MimeMessage GetMessage(UniqueId id)
        {
            MimeMessage message = null;

            try
            {
                if (this.Folder.IsOpen == false)
                {
                    this.Folder.Open(FolderAccess.ReadOnly);
                }

                message = this.Folder.GetMessage(id);
            }
            catch (FolderNotOpenException fneex)
            {
                Settings.Log(fneex);

                if (ExceptionAlert != null) ExceptionAlert(fneex.Message);
            }
            catch (UnauthorizedAccessException uaex)
            {
                Settings.Log(uaex);

                if (ExceptionAlert != null) ExceptionAlert(uaex.Message);
            }
            catch (InvalidOperationException ioex)
            {
                Settings.Log(ioex);

                if (ExceptionAlert != null) ExceptionAlert(ioex.Message);
            }
            catch (AggregateException ae)
            {
                Settings.Log(ae);

                if (ExceptionAlert != null) ExceptionAlert(ae.Message);
            }
            catch (SocketException st)
            {
                Settings.Log(st);
                if (ExceptionAlert != null) ExceptionAlert(st.Message);
            }
            catch (Exception ex)
            {
                Settings.Log(ex);
                if (ExceptionAlert != null) ExceptionAlert(ex.Message);
            }

            return message;
        }

        public void Fetch()
        {
            switch (this.MyType)
            {
                case MCMailboxAccount.MailFolderTypePop3:
                    FetchBase(SummaryItems);
                    break;
                case MCMailboxAccount.MailFolderTypePush:
                    FetchBase(Settings.MessageSummaryItemsWithoutBody);
                    break;
                case MCMailboxAccount.MailFolderTypeIMAP:
                    FetchBase(Settings.MessageSummaryItemsWithoutBody);
                    break;
                case MCMailboxAccount.MailFolderTypeIMAPWindow:
                    FetchBase(Settings.MessageSummaryItemsWithoutBody);
                    break;
                case MCMailboxAccount.MailFolderTypeTencent:
                    FetchBase(Settings.MessageSummaryItemsWithoutBody);
                    break;
                case MCMailboxAccount.MailFolderTypeExchange:
                    FetchBase(Settings.MessageSummaryItemsWithoutBody);
                    break;
                case MCMailboxAccount.MailFolderTypeVirtual:
                    FetchBase(Settings.MessageSummaryItemsWithoutBody);
                    break;
                default:
                    FetchBase(Settings.MessageSummaryItemsWithoutBody);
                    break;
            }
        }
        public void FetchBase(MessageSummaryItems fetchItems)
        {
            if (this.Folder == null)
            {
                if (ExceptionAlert != null) ExceptionAlert("文件夹还未初始化，无法读取数据！");

                return;
            }

            Task task = Task.Factory.StartNew(() =>
            {
                #region 处理

                try
                {
                    lock (MCPublic.MCMailboxMail_FETCH_LOCK)
                    {
                        //连接前的时间戳
                        long firstTime = DateTime.Now.Ticks / 10000;

                        //检测是否可进行连接
                        this.FolderTreeItem.Account.CheckConnect();

                        //检测账户是否已连接
                        this.FolderTreeItem.Account.CheckAccountConnect();

                        //重新打开以更新SelectedItems
                        this.FolderTreeItem.CloseMailbox();

                        #region 处理头部请求
                        IList<IMessageSummary> summaries = this.Folder.Fetch(0, -1, fetchItems);
                        #endregion
                    }
                }
                catch (UnauthorizedAccessException uaex)
                {
                    Settings.Log(uaex);

                    if (ExceptionAlert != null) ExceptionAlert(uaex.Message);
                }
                catch (InvalidOperationException ioex)
                {
                    Settings.Log(ioex);

                    if (ExceptionAlert != null) ExceptionAlert(ioex.Message);
                }
                catch (AggregateException ae)
                {
                    Settings.Log(ae);

                    if (ExceptionAlert != null) ExceptionAlert(ae.Message);
                }
                catch (SocketException st)
                {
                    Settings.Log(st);
                    if (ExceptionAlert != null) ExceptionAlert(st.Message);
                }
                catch (Exception ex)
                {
                    Settings.Log(ex);
                    if (ExceptionAlert != null) ExceptionAlert(ex.Message);
                }
                #endregion
            });
        }

        /// <summary>
        /// 将邮件概要转换为邮件对象
        /// </summary>
        /// <param name="message"></param>
        public MCMailboxMail CompareMail(IMessageSummary message)
        {
            MCMailboxMail mail = new MCMailboxMail(this);

            try
            {
                switch (_mailFolderType)
                {
                    case MCMailboxAccount.MailFolderTypePop3:
                        mail.UID = new UniqueId(Convert.ToUInt32(message.Index + 1));
                        break;
                    default:
                        mail.UID = message.UniqueId;
                        break;
                }

                mail.Flags = message.Flags;
                mail.From = (message.Envelope.From);
                mail.To = (message.Envelope.To);
                mail.Cc = (message.Envelope.Cc);
                mail.Bcc = (message.Envelope.Bcc);
                mail.MessageID = (message.Envelope.MessageId);
                mail.Subject = (message.Envelope.Subject);
                mail.Ts = message.Date.ToUnixTimeMilliseconds();

                if (message.Flags != null) mail.MailFlags = MCCommon.ParseMessageFlags(message.Flags.Value);
                if (message.Envelope.InReplyTo != null && !String.IsNullOrEmpty(message.Envelope.InReplyTo.ToString())) mail.ReplyTo = Convert.ToString(message.Envelope.InReplyTo.ToString());
                if (message.Envelope.ReplyTo != null && message.Envelope.ReplyTo.Count > 0) mail.ReplyTo = message.Envelope.ReplyTo[0].ToString();

                //处理头部的已读状态
                DBFlags newFlags = MCCommon.ParseDBFlags(message.Keywords.ToList());
                mail.DBFlags = newFlags;

                string flags = JObject.FromObject(newFlags).ToString();

                if (message.PreviewText != null)
                {
                    string previewText = MCCommon.GetPureContentFromBodyHtml(message.PreviewText);

                    if (false == String.IsNullOrEmpty(previewText)) mail.Preview = CoreTools.CutString(previewText, 0, 100);
                }

                mail.SummaryFetchItems = message.Fields;
                mail.BodyFetchItems = MessageSummaryItems.None;
            }
            catch (Exception ex)
            {
                Settings.Log(ex);
            }

            return mail;
        }
        public void RefreshOther()
        {
            Task task = Task.Factory.StartNew(() =>
            {
                try
                {
                    DataTable dtAccounts = MySqliteHelper.ExecuteDataTable(MCMailboxAccount.SQL_SELECT_ACCOUNT_BY_ID, new SQLiteParameter("@ID", this.AccountId));

                    Account = MCMailboxAccount.InitFromDataRow(dtAccounts.Rows[0]);

                    if (Account == null)
                    {
                        return;
                    }

                    DataTable dt = MySqliteHelper.ExecuteDataTable(MCMailboxFolder.SQL_SELECT_FOLDER_BY_ID, new SQLiteParameter("@ID", this.Id));

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        foreach (DataRow row in dt.Rows)
                        {
                            if ((MCMailboxAccount.ClientIDMailKitPop3.Equals(Account.ClientID) || MCMailboxAccount.ClientIDMailKitHotmail.Equals(Account.ClientID)) && (MCMailboxFolder.InboxName.Equals(Convert.ToString(row["M_SOURCE_NAME"]).ToLower()) != true)) continue;

                            MCMailboxFolder f = InitFromDataRow(row);

                            if (f.Name.ToLower() == "inbox")
                            {
                                this.AccountId = f.AccountId;
                                this.ParentName = f.ParentName;
                                this.Name = f.Name;
                                this.SourceName = f.SourceName;
                                this.MyType = f.MyType;
                                this.FullName = f.FullName;
                                this.Flags = f.Flags;
                                this.Count = f.Count;
                                this.Unread = f.Unread;
                                this.Show = f.Show;
                                this.Refresh = f.Refresh;
                                this.Remind = f.Remind;
                                this.LastUID = f.LastUID;
                                this.LastTs = f.LastTs;
                                this.CreatedAt = f.CreatedAt;
                                this.LastActivate = f.LastActivate;
                            }
                        }
                    }
                    else
                    {
                        return;
                    }

                    System.Data.DataRow[] drs = MailDb.Database.GetFolders(this.AccountId).Select("M_PARENT_NAME = '" + Convert.ToString(this.Name).Trim().Replace("'", "''") + "'");

                    if (drs.Length > 0)
                    {
                        if (Childs.Any(p => p.FullName == null))
                        {
                            Childs.Remove(Childs.Where(p => p.FullName == null).FirstOrDefault());
                        }
                    }
                }
                catch (UnauthorizedAccessException uaex)
                {
                    Settings.Log(uaex);

                    if (ExceptionAlert != null) ExceptionAlert(uaex.Message);
                }
                catch (InvalidOperationException ioex)
                {
                    Settings.Log(ioex);

                    if (ExceptionAlert != null) ExceptionAlert(ioex.Message);
                }
                catch (AggregateException ae)
                {
                    Settings.Log(ae);

                    if (ExceptionAlert != null) ExceptionAlert(ae.Message);
                }
                catch (SocketException st)
                {
                    Settings.Log(st);

                    if (ExceptionAlert != null) ExceptionAlert(st.Message);
                }
                catch (Exception ex)
                {
                    Settings.Log(ex);

                    if (ExceptionAlert != null) ExceptionAlert(ex.Message);
                }
            });
        }

        #region MCMailboxFolder 同步操作

        /// <summary>
        /// 同步文件夹邮件
        /// </summary>
        public void Synchronization()
        {
            try
            {
                //通知同步状态
                if (OnSyncStatusChange != null) OnSyncStatusChange(MCPublic.EXTENSION_WIN_UI_SYNC_LOCKED);

                lock (MCPublic.MCMailboxMail_SYNC_LOCK)
                {
                    //通知同步状态
                    if (OnSyncStatusChange != null) OnSyncStatusChange(MCPublic.EXTENSION_WIN_UI_SYNC_WORKING);

                    MCMailboxFolderParameter parameter = new MCMailboxFolderParameter(this);
                    parameter.Identification = "人工";

                    //开始同步
                    Synchronization_Thread(parameter);
                }
            }
            catch (Exception ex)
            {
                Settings.Log(ex);
            }
        }
        /// <summary>
        /// 检查是否有新邮件到达，是否需要刷新邮件列表
        /// </summary>
        public void NEW_CheckNewMail()
        {
            if (this.MyType != MCMailboxAccount.MailFolderTypeIMAP && this.MyType != MCMailboxAccount.MailFolderTypeTencent)
            {
                return;
            }

            Thread thread = new Thread(() =>
            {
                if (Monitor.TryEnter(MCPublic.MCMailboxMail_SYNC_LOCK))
                {
                    MCMailboxFolderParameter parameter = new MCMailboxFolderParameter(this);
                    parameter.Identification = "工作线程";

                    Synchronization_Thread(parameter);

                    Monitor.Exit(MCPublic.MCMailboxMail_SYNC_LOCK);
                }
            });

            thread.Start();
        }
        /// <summary>
        /// 同步文件夹邮件 
        /// </summary>
        public static void Synchronization_Thread(MCMailboxFolderParameter parameter)
        {
            try
            {
                System.Collections.Concurrent.BlockingCollection<Tuple<MCMailboxFolder, MailKit.MessageSummaryItems, Dictionary<int, MCMailboxFolderSEQ>, IList<IMessageSummary>>> FetchQueue = new System.Collections.Concurrent.BlockingCollection<Tuple<MCMailboxFolder, MailKit.MessageSummaryItems, Dictionary<int, MCMailboxFolderSEQ>, IList<IMessageSummary>>>();
                Task taskFetchMails = Task.Factory.StartNew(() =>
                {
                    foreach (Tuple<MCMailboxFolder, MailKit.MessageSummaryItems, Dictionary<int, MCMailboxFolderSEQ>, IList<IMessageSummary>> queueTuple in FetchQueue.GetConsumingEnumerable())
                    {
                        queueTuple.Item1.NEW_FetchMails(parameter, queueTuple.Item2, queueTuple.Item3, queueTuple.Item4);
                    }
                });

                //检查账户是否已连接
                parameter.folder.Account.CheckAccountConnect();

                if (MCPublic.I().IsMessageSummaryEnable(parameter.folder.Account.Capabilities))
                {
                    parameter.fetchSummaryItem = MessageSummaryItems.UniqueId | MessageSummaryItems.Size | MessageSummaryItems.Flags | MessageSummaryItems.References | MessageSummaryItems.GMailLabels | MessageSummaryItems.GMailMessageId;

                    if (parameter.NewMailCount > 0)
                    {
                        parameter.dictPagingInfo = MCMailboxFolder.GenerateFetchSEQ(parameter.folder.Folder.Count, Settings.PageSize, parameter.NewMailCount, false);

                        foreach (var seq_info in parameter.dictPagingInfo)
                        {
                            IList<IMessageSummary> summaries = parameter.folder.FetchFolderSummaries(MessageSummaryItems.UniqueId, seq_info.Value.MinSEQ, seq_info.Value.MaxSEQ);

                            if (summaries != null && summaries.Count > 0)
                            {
                                FetchQueue.Add(Tuple.Create(parameter.folder, parameter.fetchSummaryItem, parameter.dictPagingInfo, summaries));
                            }
                        }
                    }
                    else
                    {
                        parameter.dictPagingInfo = MCMailboxFolder.GenerateFetchSEQ(parameter.folder.Folder.Count, Settings.PageSize, 5000, true);
                    }
                }
                else
                {
                    parameter.fetchSummaryItem = MessageSummaryItems.UniqueId | MessageSummaryItems.Size | MessageSummaryItems.Flags | MessageSummaryItems.GMailLabels | MessageSummaryItems.GMailMessageId;

                    if (parameter.NewMailCount > 0)
                    {
                        parameter.dictPagingInfo = new Dictionary<int, MCMailboxFolderSEQ>();

                        System.Collections.Concurrent.BlockingCollection<Tuple<MCMailboxFolder, MailKit.MessageSummaryItems, Dictionary<int, MCMailboxFolderSEQ>, IList<IMessageSummary>>> GenerateQueue = new System.Collections.Concurrent.BlockingCollection<Tuple<MCMailboxFolder, MailKit.MessageSummaryItems, Dictionary<int, MCMailboxFolderSEQ>, IList<IMessageSummary>>>();
                        Task taskGenerateSEQ = Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                while (!GenerateQueue.IsCompleted)
                                {
                                    Tuple<MCMailboxFolder, MailKit.MessageSummaryItems, Dictionary<int, MCMailboxFolderSEQ>, IList<IMessageSummary>> queueTuple = GenerateQueue.Take();

                                    foreach (IMessageSummary summary in queueTuple.Item4)
                                    {
                                        UniqueId uid = summary.UniqueId;

                                        if (queueTuple.Item3 != null)
                                        {
                                            int page = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(uid.Id) / Settings.PageSize));
                                            queueTuple.Item1.PageMinUID = Math.Min(queueTuple.Item1.PageMinUID, uid.Id);
                                            queueTuple.Item1.PageMaxUID = Math.Max(queueTuple.Item1.PageMaxUID, uid.Id);

                                            if (!queueTuple.Item3.ContainsKey(page))
                                            {
                                                MCMailboxFolderSEQ s = new MCMailboxFolderSEQ();
                                                s.Page = page;
                                                s.MinSEQ = Convert.ToInt32(summary.Index);
                                                s.MaxSEQ = Convert.ToInt32(summary.Index);
                                                s.MinUid = uid.Id;
                                                s.MaxUid = uid.Id;

                                                queueTuple.Item3.Add(page, s);
                                            }
                                            else
                                            {
                                                if (Convert.ToInt32(summary.Index) > queueTuple.Item3[page].MaxSEQ)
                                                {
                                                    queueTuple.Item3[page].MaxSEQ = Convert.ToInt32(summary.Index);

                                                    queueTuple.Item3[page].MaxUid = uid.Id;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception genex)
                            {
                                Settings.Log(genex);
                            }
                        });
                        IList<IMessageSummary> nSummaries = parameter.folder.FetchFolderSummaries(MessageSummaryItems.UniqueId | MessageSummaryItems.Size | MessageSummaryItems.Flags, (parameter.folder.Folder.Count - parameter.NewMailCount + 1), parameter.folder.Folder.Count);
                        parameter.folder.RefreshUnread(nSummaries);

                        if (MCMailbox.Instance.CurrentFolder == parameter.folder)
                        {
                            if (OnFlagsUpdate != null) OnFlagsUpdate(nSummaries, MCMailboxMail.GenerateMCMailboxMailVisualState(parameter.folder.Account.Setting.RemindFlags, nSummaries));

                            parameter.folder.NEW_LoadMails(parameter.folder.CurrentPage);

                            //参数为true时，自动刷新邮件
                            if (OnCurFldRefreshFinish != null) OnCurFldRefreshFinish(true);
                        }
                        GenerateQueue.Add(Tuple.Create(parameter.folder, parameter.fetchSummaryItem, parameter.dictPagingInfo, nSummaries));
                        parameter.folder.NEW_LoadMails(parameter.folder.CurrentPage);

                        GenerateQueue.CompleteAdding();
                        taskGenerateSEQ.Wait();
                    }
                    else
                    {
                        parameter.dictPagingInfo = new Dictionary<int, MCMailboxFolderSEQ>();
                    }
                }

                FetchQueue.CompleteAdding();
                taskFetchMails.Wait();

                parameter.folder.NEW_FetchMails_ByUIDS(null, parameter.fetchSummaryItem);

                var alreadyHighestModSeq = parameter.folder.MyHighestModSeq;


                #region Polling for new mail
                if (parameter.folder.Account.Capabilities.HasFlag(MCMailboxCapabilities.CONDSTORE) ||
                    parameter.folder.Account.Capabilities.HasFlag(MCMailboxCapabilities.QRESYNC))
                {
                    var builder = new StringBuilder("(CHANGEDSINCE ");
                    int num = parameter.NewMailCount;

                    var highestModSeq = alreadyHighestModSeq;

                    builder.Append(highestModSeq.ToString());

                    if (parameter.folder.Account.Capabilities.HasFlag(MCMailboxCapabilities.QRESYNC))
                    {
                        builder.Append(" VANISHED");
                        builder.Append(')');

                        int first_position = parameter.folder.Folder.IsOpen == true ? parameter.folder.Folder.Count - num + 1 : parameter.folder.Folder.Count;

                        IList<IMessageSummary> nSummaries = parameter.folder.FetchFolderSummaries(parameter.fetchSummaryItem | MessageSummaryItems.ModSeq, first_position, parameter.folder.Folder.Count, builder.ToString());
                        parameter.folder.RefreshUnread(nSummaries);
                        parameter.folder.NEW_LoadMails(parameter.folder.CurrentPage);
                    }
                }
                #endregion
            }
            catch (UnauthorizedAccessException uaex)
            {
                Settings.Log(uaex);

                if (ExceptionAlert != null) ExceptionAlert(uaex.Message);
            }
            catch (InvalidOperationException ioex)
            {
                Settings.Log(ioex);

                if (ExceptionAlert != null) ExceptionAlert(ioex.Message);
            }
            catch (AggregateException ae)
            {
                Settings.Log(ae);

                if (ExceptionAlert != null) ExceptionAlert(ae.Message);
            }
            catch (SocketException st)
            {
                Settings.Log(st);

                if (ExceptionAlert != null) ExceptionAlert(st.Message);
            }
            catch (Exception ex)
            {
                Settings.Log(ex);

                if (ExceptionAlert != null) ExceptionAlert(ex.Message);
            }
        }
        /// <summary>
        /// 获取邮件头部，获取邮件状态，解析邮件信息
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="fetchItems"></param>
        /// <param name="dictPagingInfo"></param>
        /// <param name="summaries"></param>
        public void NEW_FetchMails(MCMailboxFolderParameter parameter, MessageSummaryItems fetchItems, Dictionary<int, MCMailboxFolderSEQ> dictPagingInfo, IList<IMessageSummary> summaries)
        {
            try
            {
                FolderTreeItem.Account.CheckConnect();
                FolderTreeItem.Account.CheckAccountConnect();

                //通知取得邮件头部后更新列表回调
                if ((summaries != null && summaries.Count > 0) && OnNewMailGetNotification != null) OnNewMailGetNotification(summaries);
            }
            catch (UnauthorizedAccessException uaex)
            {
                Settings.Log(uaex);

                if (ExceptionAlert != null) ExceptionAlert(uaex.Message);
            }
            catch (InvalidOperationException ioex)
            {
                Settings.Log(ioex);

                if (ExceptionAlert != null) ExceptionAlert(ioex.Message);
            }
            catch (AggregateException ae)
            {
                Settings.Log(ae);

                if (ExceptionAlert != null) ExceptionAlert(ae.Message);
            }
            catch (SocketException st)
            {
                Settings.Log(st);

                if (ExceptionAlert != null) ExceptionAlert(st.Message);
            }
            catch (Exception ex)
            {
                Settings.Log(ex);

                if (ExceptionAlert != null) ExceptionAlert(ex.Message);
            }
        }
        /// <summary>
        /// 根据UID列表获取邮件概要
        /// </summary>
        /// <param name="IDS"></param>
        /// <param name="fetchItems"></param>
        /// <returns></returns>
        public IList<IMessageSummary> NEW_FetchMails_ByUIDS(List<UniqueId> IDS, MessageSummaryItems fetchItems)
        {
            IList<IMessageSummary> messages = null;

            try
            {
                FolderTreeItem.Account.CheckConnect();
                FolderTreeItem.Account.CheckAccountConnect();

                if (IDS == null)
                {
                    IDS = (from m in this.FolderTreeItem.Mails where String.IsNullOrEmpty(m.PlainTextContent) == true && String.IsNullOrEmpty(m.HTMLContent) == true && m.UID.IsValid select m.UID).ToList<UniqueId>();
                }
                if (IDS.Count == 0)
                {
                    return messages;
                }

                if (!(this.FolderTreeItem.Folder is MailKit.UniqueIdMap))
                {
                    fetchItems = Settings.MessageSummaryItems;
                }

                messages = this.Folder.Fetch(IDS, fetchItems);
            }
            catch (UnauthorizedAccessException uaex)
            {
                Settings.Log(uaex);
                if (ExceptionAlert != null) ExceptionAlert(uaex.Message);
            }
            catch (InvalidOperationException ioex)
            {
                Settings.Log(ioex);
                if (ExceptionAlert != null) ExceptionAlert(ioex.Message);
            }
            catch (AggregateException ae)
            {
                Settings.Log(ae);
                if (ExceptionAlert != null) ExceptionAlert(ae.Message);
            }
            catch (SocketException st)
            {
                Settings.Log(st);
                if (ExceptionAlert != null) ExceptionAlert(st.Message);
            }
            catch (Exception ex)
            {
                Settings.Log(ex);
                if (ExceptionAlert != null) ExceptionAlert(ex.Message);
            }

            return messages;
        }

        #endregion


        /// <summary>
        /// 构造
        /// </summary>
        public MCMailboxFolder()
        {

        }
    }
    public class ResponseArgs : EventArgs
    {
        private bool _isSuccess = false;
        private string _msg;

        public ResponseArgs()
        {
        }

        /// <summary>
        /// 带代码、消息与数据的应答
        /// </summary>
        public ResponseArgs(string code, string message, object data)
        {
            Code = code;
            _msg = message;
            Data = data;
        }

        /// <summary>
        /// 应答代码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 附带的数据
        /// </summary>
        public object Data { get; set; }
        /// <summary>
        /// 登录验证是否成功
        /// </summary>
        public bool IsSuccess
        {
            get { return _isSuccess; }
            set { _isSuccess = value; }
        }

        /// <summary>
        /// 返回的消息
        /// </summary>
        public string Message
        {
            get { return _msg; }
            set { _msg = value; }
        }
    }
}
