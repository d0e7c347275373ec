/*
 * Keeps the view state of one chat's message history for a bound UI: the current page of messages,
 * scroll hints, date lists, search and filter flags. Navigation methods such as Start, ToDate, Up,
 * Next, ToMessage and Refresh ask the chat's MCDatabase for a window of messages and put it into
 * Messages through DispatcherInvoke. AddMessage, ChangedMessage and RemoveMessage patch the page
 * as single messages arrive, change or go. Assigning Chat resets all of this state, and every
 * navigation method returns at once while Chat is null. Each in-place edit of the list is followed
 * by assigning a copy, because the Messages setter notifies only when the reference changes. Most
 * loads wait up to three seconds for a Monitor on the current list object and only write a log
 * line when they cannot get it.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MailChatControl
{
    /// <summary>
    /// Relies on NotifyPropertyClass for UpdateProperty and DispatcherInvoke. The setters raise
    /// change notifications by string name, so each name passed must match its property name for
    /// bindings to update.
    /// </summary>
    public class MCChatMessageLog : NotifyPropertyClass
    {
        /// <summary>
        /// Empty string rather than null when no chat is set, so bindings always get text.
        /// </summary>
        public string Name => this.mChat == null ? "" : this.mChat.Name;

        /// <summary>
        /// Leaves Chat null and MessageLogId at 0. Until Chat is assigned, the navigation methods
        /// return at their null check and Messages stays null.
        /// </summary>
        public MCChatMessageLog()
        {
        }

        /// <summary>
        /// 会话的记录
        /// </summary>
        public MCChatMessageLog(MCChat mccChat)
        {
            // Goes through the Chat setter, so the full state reset runs for the new chat.
            Chat = mccChat;
            // mLastId is shared by all instances, and the pre-increment means the first log built
            // with a chat gets 1, the next gets 2, and so on.
            MessageLogId = ++mLastId;
        }

        private static long mLastId;
        /// <summary>
        /// 记录的编号
        /// </summary>
        public long MessageLogId { get; private set; }

        /// <summary>
        /// Same value as MessageLogId under a shorter name.
        /// </summary>
        public long ID => MessageLogId;

        /// <summary>
        /// 记录中的消息（同 Messages）
        /// </summary>
        public List<MCMessage> MessageList => Messages;

        /// <summary>
        /// 最后一条消息（本地行号）
        /// </summary>
        public long LastMsg => Messages == null || Messages.Count == 0 ? -1 : MessagesMaxBlockId;

        /// <summary>
        /// 最早一条消息的日期（没有消息时为今天）
        /// </summary>
        public DateTime EarliestMessageCreateTime
        {
            get
            {
                // Queries the database on every read, over all message types, whatever MessageType
                // is set.
                List<DateTime> listDates = Chat.MCDatabase.GetMessageDates(MCMessageType.All);
                // With no dates at all it falls back to today, so SkipTopMessages then loads the
                // window starting at today's midnight.
                return listDates.Count == 0 ? DateTime.Today : listDates.Min();
            }
        }

        /// <summary>
        /// 翻到 Date 的记录
        /// </summary>
        public void DateSkipLog()
        {
            // Uses the Date already set; a caller that wants another month assigns Date before
            // calling this.
            ToDate();
        }

        /// <summary>
        /// 最早的记录
        /// </summary>
        public void SkipTopMessages()
        {
            // Date must be set before ToDate, because ToDate derives its time range from mDate
            // through DateStartTime and DateEndTime.
            Date = EarliestMessageCreateTime;
            ToDate();
        }

        public void BackwardMessages()
        {
            Up();
        }

        public void ForwardMessages()
        {
            Next();
        }

        /// <summary>
        /// 最新的记录
        /// </summary>
        public void SkipFootMessages()
        {
            // Start also clears search state and Message, so jumping to the newest messages ends
            // any search.
            Start();
        }

        private MCChat mChat;
        public MCChat Chat
        {
            get
            {
                return mChat;
            }
            set
            {
                // Reference comparison; assigning the chat that is already set skips the whole
                // reset.
                if (mChat != value)
                {
                    mChat = value;
                    // The reset runs inside DispatcherInvoke, like every other change to the bound
                    // properties in this class.
                    DispatcherInvoke(new Action(() =>
                    {
                        // Setting None before the Bottom below gives the setter two real changes,
                        // so a view already at Bottom still gets a ScrollToType notification for
                        // the new chat.
                        ScrollToType = ChatMessageLogScrollToType.None;
                        IsLoading = true;
                        IsSucceed = false;
                        IsDisconnect = false;
                        IsTopic = false;

                        // A fresh empty list, so IsNullMessages turns false and later Monitor
                        // calls have an object to lock. While it is empty, Up and Next fail inside
                        // MessagesMaxTime and only log until a load fills it.
                        Messages = new List<MCMessage>();
                        ScrollToType = ChatMessageLogScrollToType.Bottom;
                        ScrollToLocation = 0;
                        CanUp = false;
                        CanNext = false;

                        // Date becomes the current moment, not the start of a month, so a later
                        // ToDate covers the span from now to one month later.
                        Date = DateTime.Now;
                        // These fields are assigned directly, so Dates, FileDates and ImageDates
                        // raise no notification; bindings see new lists only when they read them
                        // again.
                        mAllDates = new List<DateTime>();

                        mFileDates = new List<DateTime>();
                        mImageDates = new List<DateTime>();

                        IsSearch = false;
                        SearchKey = "";
                        // The reset uses "" for SearchKey, while Start, ToDate and ToMessage set
                        // it to null.
                        SearchCount = 0;

                        MessageType = MCMessageType.All;
                        IsAllMessage = false;
                        IsImageMessage = false;
                        IsFileMessage = false;

                        Message = null;

                        // Gets a new string from the current tick count each time the chat
                        // changes, written under mLoadingIDLock by the setter.
                        LoadingID = DateTime.Now.Ticks.ToString();

                        // Opening a chat that is both IsSub and IsUnread saves its read log before
                        // the window refresh. Other chats are not marked.
                        if (mChat.IsSub && mChat.IsUnread)
                        {
                            mChat.SaveReadLog(true);
                            StaticConfig.Windows.Refresh();
                        }

                        if (mChat.IsQunMing)
                        {
                            StaticConfig.TaskSystem.MCChat_QunMing(null, mChat);
                        }
                    }));
                }
            }
        }


        private bool mIsLoading;
        /// <summary>
        /// Like the other backing-field properties below, the setter raises UpdateProperty only
        /// when the value differs, so assigning the current value sends no notification.
        /// </summary>
        public bool IsLoading
        {
            get { return this.mIsLoading; }
            set
            {
                if (this.mIsLoading != value)
                {
                    this.mIsLoading = value;
                    this.UpdateProperty("IsLoading");
                }
            }
        }

        private bool mIsSucceed;
        public bool IsSucceed
        {
            get { return this.mIsSucceed; }
            set
            {
                if (this.mIsSucceed != value)
                {
                    this.mIsSucceed = value;
                    this.UpdateProperty("IsSucceed");
                }
            }
        }

        private bool mIsDisconnect;
        public bool IsDisconnect
        {
            get { return this.mIsDisconnect; }
            set
            {
                if (this.mIsDisconnect != value)
                {
                    this.mIsDisconnect = value;
                    this.UpdateProperty("IsDisconnect");
                }
            }
        }

        private bool mIsTopic;
        public bool IsTopic
        {
            get { return this.mIsTopic; }
            set
            {
                if (this.mIsTopic != value)
                {
                    this.mIsTopic = value;
                    this.UpdateProperty("IsTopic");
                }
            }
        }

        /// <summary>
        /// Null only before a chat has been assigned, or after null is assigned to Messages; the
        /// Chat setter replaces it with an empty list.
        /// </summary>
        public bool IsNullMessages => this.mMessages == null;

        private List<MCMessage> mMessages;
        public List<MCMessage> Messages
        {
            get { return this.mMessages; }
            set
            {
                // Compares references only. Add, Sort or Remove on the same list changes nothing
                // here, which is why the edits below assign new List copies.
                if (this.mMessages != value)
                {
                    this.mMessages = value;
                    this.UpdateProperty("Messages");
                    // IsNullMessages is computed from mMessages, so it is notified together with
                    // Messages.
                    this.UpdateProperty("IsNullMessages");
                }
            }
        }

        private ChatMessageLogScrollToType mScrollToType;
        public ChatMessageLogScrollToType ScrollToType
        {
            get { return this.mScrollToType; }
            set
            {
                if (this.mScrollToType != value)
                {
                    this.mScrollToType = value;
                    this.UpdateProperty("ScrollToType");
                }
            }
        }

        private double mScrollToLocation;
        public double ScrollToLocation
        {
            get { return this.mScrollToLocation; }
            set
            {
                if (this.mScrollToLocation != value)
                {
                    this.mScrollToLocation = value;
                    this.UpdateProperty("ScrollToLocation");
                }
            }
        }

        private bool mCanUp;
        public bool CanUp
        {
            get { return this.mCanUp; }
            set
            {
                if (this.mCanUp != value)
                {
                    this.mCanUp = value;
                    this.UpdateProperty("CanUp");
                }
            }
        }

        private bool mCanNext;
        public bool CanNext
        {
            get { return this.mCanNext; }
            set
            {
                if (this.mCanNext != value)
                {
                    this.mCanNext = value;
                    this.UpdateProperty("CanNext");
                }
            }
        }

        /// <summary>
        /// Shows only the year and month of Date, although the loaded window starts at the full
        /// Date value.
        /// </summary>
        public string ShowDate => this.mDate.ToString("yyyy 年 MM 月");

        private DateTime mDate;
        public DateTime Date
        {
            get { return this.mDate; }
            set
            {
                if (this.mDate != value)
                {
                    this.mDate = value;
                    // ShowDate is derived from mDate, so it is notified together with Date.
                    this.UpdateProperty("ShowDate");
                    this.UpdateProperty("Date");
                }
            }
        }

        /// <summary>
        /// Filled by SetDates from the database; the Chat setter clears all three to empty lists.
        /// </summary>
        private List<DateTime> mAllDates;
        public List<DateTime> Dates
        {
            get { return this.mAllDates; }
        }

        private List<DateTime> mFileDates;
        public List<DateTime> FileDates
        {
            get { return this.mFileDates; }
        }

        private List<DateTime> mImageDates;
        public List<DateTime> ImageDates
        {
            get { return this.mImageDates; }
        }

        private bool mIsSearch;
        public bool IsSearch
        {
            get { return this.mIsSearch; }
            set
            {
                if (this.mIsSearch != value)
                {
                    this.mIsSearch = value;
                    this.UpdateProperty("IsSearch");
                }
            }
        }

        private string mSearchKey;
        public string SearchKey
        {
            get { return this.mSearchKey; }
            set
            {
                if (this.mSearchKey != value)
                {
                    this.mSearchKey = value;
                    this.UpdateProperty("SearchKey");
                }
            }
        }

        private int mSearchCount;
        public int SearchCount
        {
            get { return this.mSearchCount; }
            set
            {
                if (this.mSearchCount != value)
                {
                    this.mSearchCount = value;
                    this.UpdateProperty("SearchCount");
                    // SearchCountText formats SearchCount, so both names are notified.
                    this.UpdateProperty("SearchCountText");
                }
            }
        }

        private MCMessageType mMessageType;
        public MCMessageType MessageType
        {
            get { return this.mMessageType; }
            set
            {
                if (this.mMessageType != value)
                {
                    this.mMessageType = value;
                    this.UpdateProperty("MessageType");
                }
            }
        }

        private bool mIsAllMessage;
        public bool IsAllMessage
        {
            get { return this.mIsAllMessage; }
            set
            {
                if (this.mIsAllMessage != value)
                {
                    this.mIsAllMessage = value;
                    this.UpdateProperty("IsAllMessage");
                }
            }
        }

        private bool mIsImageMessage;
        public bool IsImageMessage
        {
            get { return this.mIsImageMessage; }
            set
            {
                if (this.mIsImageMessage != value)
                {
                    this.mIsImageMessage = value;
                    this.UpdateProperty("IsImageMessage");
                }
            }
        }

        private bool mIsFileMessage;
        public bool IsFileMessage
        {
            get { return this.mIsFileMessage; }
            set
            {
                if (this.mIsFileMessage != value)
                {
                    this.mIsFileMessage = value;
                    this.UpdateProperty("IsFileMessage");
                }
            }
        }

        /// <summary>
        /// Recomputed on each read; views learn of a change only through the SearchCount setter's
        /// notification.
        /// </summary>
        public string SearchCountText => string.Format("共找到 {0} 个结果", this.SearchCount);
        private MCMessage mMessage;
        public MCMessage Message
        {
            get { return this.mMessage; }
            set
            {
                if (this.mMessage != value)
                {
                    this.mMessage = value;
                    this.UpdateProperty("Message");
                }
            }
        }

        /// <summary>
        /// UTC ticks of Date itself, converted with ToUniversalTime. The range is not snapped to
        /// the first of the month.
        /// </summary>
        private long DateStartTime => this.mDate.ToUniversalTime().Ticks;
        /// <summary>
        /// The window ends one month minus one second after Date. For a Date of 10:00:00 on the
        /// 15th, the end is 09:59:59 on the 15th of the next month, then converted to UTC ticks.
        /// </summary>
        private long DateEndTime => this.mDate.AddMonths(1).AddSeconds(-1).ToUniversalTime().Ticks;
        /// <summary>
        /// These four scan the loaded page on each read. On an empty list Max and Min throw
        /// InvalidOperationException, so callers need at least one message loaded.
        /// </summary>
        private long MessagesMaxTime => this.mMessages.Max(message => message.MCBlockTime);
        private long MessagesMinTime => this.mMessages.Min(message => message.MCBlockTime);
        private long MessagesMinBlockId => this.mMessages.Min(message => message.BlockId);
        private long MessagesMaxBlockId => this.mMessages.Max(message => message.BlockId);
        /// <summary>
        /// Half the page size, truncated: a page size of 21 gives 10, and a page size of 1 gives 0.
        /// </summary>
        private int AdvanceMessageCount => (int)(this.MessageCount / 2d);
        /// <summary>
        /// Read from StaticConfig.BoostProperty on every use, so a changed page size applies to the
        /// next load.
        /// </summary>
        private int MessageCount => StaticConfig.BoostProperty.GetPageSize();

        /// <summary>
        /// 要显示的消息（本地行号）
        /// </summary>
        public long MCBlockId { get; set; }

        /// <summary>
        /// 在界面线程中取值
        /// </summary>
        private T MessagesDispatcherInvoke<T>(Func<T> funGet)
        {
            // tResult is read right after DispatcherInvoke returns, so it holds funGet's value
            // only if the action has run by then; otherwise it is default(T).
            T tResult = default(T);
            DispatcherInvoke(new Action(() => tResult = funGet()));
            return tResult;
        }

        /// <summary>
        /// 有消息的日期：全部、文件与图片消息的，交给 actResult
        /// </summary>
        private void SetDatesJson(Action<MCJsonResult> actResult)
        {
            // Requires Chat to be set, because it dereferences Chat.MCDatabase with no null check.
            MCDatabase mcdDatabase = this.Chat.MCDatabase;
            JObject joData = new JObject();
            joData["AllDates"] = JArray.FromObject(mcdDatabase.GetMessageDates(MCMessageType.All));
            joData["FileDates"] = JArray.FromObject(mcdDatabase.GetMessageDates(MCMessageType.ChatFile));
            joData["ImageDates"] = JArray.FromObject(mcdDatabase.GetMessageDates(MCMessageType.ChatImage));
            // actResult runs on the same thread before this method returns. It receives the three
            // lists as JSON arrays under AllDates, FileDates and ImageDates.
            actResult(new MCJsonResult { Data = joData });
        }

        /// <summary>
        /// Guards only mLoadingID; no other field is read or written under this lock.
        /// </summary>
        private object mLoadingIDLock = new object();
        private string mLoadingID;
        public string LoadingID
        {
            get
            {
                string result;
                lock (mLoadingIDLock)
                {
                    result = mLoadingID;
                }
                return result;
            }
            set
            {
                lock (mLoadingIDLock)
                {
                    mLoadingID = value;
                }
            }
        }

        /// <summary>
        /// Name of the last thread that read NeedRefresh while the flag was false.
        /// </summary>
        private string mSetDatasThread;
        private bool mNeedRefresh;
        public bool NeedRefresh
        {
            get
            {
                // Reading NeedRefresh changes state. While the flag is false, a read from a thread
                // whose Name differs from the recorded one stores that name, and a non-empty name
                // sets the flag. Example: a first read on a thread named "A" records "A" and
                // returns true, while a first read on an unnamed thread finds null equal to null
                // and returns false.
                if (!mNeedRefresh)
                {
                    if (Thread.CurrentThread.Name != mSetDatasThread)
                    {
                        mSetDatasThread = Thread.CurrentThread.Name;
                        if (!string.IsNullOrEmpty(mSetDatasThread))
                        {
                            mNeedRefresh = true;
                        }
                    }
                }
                // Once true, the flag stays true until false is assigned through the setter.
                return this.mNeedRefresh;
            }
            set { this.mNeedRefresh = value; }
        }

        /// <summary>
        /// Adds one incoming message to the shown page, unless a search is active.
        /// </summary>
        public void AddMessage(MCMessage mcmMessage)
        {
            StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog AddMessage Chat.Id=" + Chat.Id);

            this.DispatcherInvoke(new Action(() =>
            {
                // Locks the current list object, the same object that Start, ToDate, Up, Next and
                // ToMessage try to take with Monitor.TryEnter.
                lock (this.Messages)
                {
                    if (!this.IsSearch)
                    {
                        // Duplicates are detected by Id here, while removal and change handling
                        // match messages by BlockId.
                        if (!Messages.Exists(x => x.Id == mcmMessage.Id))
                        {
                            Messages.Add(mcmMessage);
                            // MCMessageComparer decides the order, so the new message lands
                            // wherever that order places it, not necessarily at the end.
                            Messages.Sort(new MCMessageComparer());
                            // The copy gives the Messages setter a new reference, so it notifies.
                            this.Messages = new List<MCMessage>(this.Messages);
                        }

                        // Set even when the message was a duplicate. If ScrollToType is already
                        // Bottom, the setter sends nothing.
                        this.ScrollToType = ChatMessageLogScrollToType.Bottom;
                    }
                }
            }));

            StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog AddMessage End");
        }

        /// <summary>
        /// Reloads the current page from the database on a background task.
        /// </summary>
        public void Refresh()
        {
            StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog Refresh Chat.Id=" + Chat?.Id);

            if (this.Chat == null)
            {
                return;
            }

            Task.Run(new Action(() =>
            {
                // Takes the lock on the pool thread and holds it across the DispatcherInvoke call.
                lock (mMessages)
                {
                    DispatcherInvoke(new Action(() =>
                    {
                        // An empty page is reloaded the way Start does it, with
                        // GetMcMessage(MessageType). Otherwise the page's current time and BlockId
                        // bounds are passed with an offset of 0 and one page size, and the result
                        // replaces the list.
                        Messages = this.mMessages.Count == 0 ? this.Chat.MCDatabase.GetMcMessage(MessageType) : this.Chat.MCDatabase.GetMcMessage(MessagesMaxTime, MessagesMinTime, MessagesMaxBlockId, MessagesMinBlockId, 0, this.MessageCount);

                        StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog Refresh Chat.Id=" + Chat.Id + " Count=" + Messages.Count);
                    }));
                }
            }));

            StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog Refresh Start");
        }

        /// <summary>
        /// Looks the message up by Id in the shown page only; an Id that is not loaded is ignored.
        /// </summary>
        public void ChangedMessage(string strChangedMessageId)
        {
            MCMessage message = this.Messages.Find(x => x.Id == strChangedMessageId);
            if (message != null)
            {
                this.ChangedMessage(message);
            }
        }

        /// <summary>
        /// Replaces the shown copy of a message, matched by BlockId, with the version now in the
        /// database, working on a background task.
        /// </summary>
        public void ChangedMessage(MCMessage mcmMessage)
        {
            if (this.Chat == null)
            {
                return;
            }

            Task.Run(new Action(() =>
            {
                StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog ChangedMessage BlockId=" + mcmMessage.BlockId);

                // Only messages currently on the page are re-read, and the database read happens
                // two seconds later on the pool thread.
                if (this.Messages.Exists(x => x.BlockId == mcmMessage.BlockId))
                {
                    Thread.Sleep(2000);

                    lock (mMessages)
                    {
                        MCMessage mcmDBMessage = this.Chat.MCDatabase.GetMcMessageFromBlockId(mcmMessage.BlockId);
                        if (mcmDBMessage != null)
                        {
                            StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog ChangedMessage Id=" + mcmDBMessage.Id);

                            this.DispatcherInvoke(new Action(() =>
                            {
                                // The index is searched again on the dispatcher because other
                                // methods may replace the page during the wait. If the message is
                                // gone, nothing is replaced.
                                int index = this.Messages.FindIndex(message => message.BlockId == mcmDBMessage.BlockId);
                                if (index != -1)
                                {
                                    this.Messages.RemoveAt(index);
                                    // Removing and inserting at the same index keeps the message
                                    // in place without re-sorting.
                                    this.Messages.Insert(index, mcmDBMessage);
                                    this.Messages = new List<MCMessage>(this.Messages);
                                }
                            }));
                        }
                        else
                        {
                            StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog ChangedMessage BlockId=" + mcmMessage.BlockId + " McMessage is null");
                        }
                    }
                }

                StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog ChangedMessage Start");
            }));
        }

        /// <summary>
        /// Removes every shown message with the given BlockId; a BlockId that is not shown removes
        /// nothing.
        /// </summary>
        public void RemoveMessage(MCMessage mcMessage)
        {
            StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog RemoveMessage Id=" + mcMessage.Id);

            this.DispatcherInvoke(new Action(() =>
            {
                lock (this.Messages)
                {
                    Messages.RemoveAll(x => x.BlockId == mcMessage.BlockId);
                }
                // Runs outside the lock and unconditionally, so a notification goes out even when
                // nothing was removed.
                this.Messages = new List<MCMessage>(this.Messages);
            }));

            StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog RemoveMessage End");
        }

        /// <summary>
        /// Only writes a log entry; it changes no state.
        /// </summary>
        public void End()
        {
            StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog End");
        }

        /// <summary>
        /// Loads messages next to the current page using a positive offset and prepends them. It
        /// does nothing during a search.
        /// </summary>
        public void Up()
        {
            StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog Up Chat.Id=" + Chat?.Id);

            if (this.Chat == null)
            {
                return;
            }

            this.DispatcherInvoke(new Action(() =>
            {
                if (!this.IsSearch)
                {
                    // The entered object is kept in a local because Messages is replaced inside
                    // the try, and Monitor.Exit must release the same object that was entered.
                    List<MCMessage> lockedMessages = this.mMessages;
                    // Waits at most 3000 ms for the list. On timeout only a log line is written
                    // and the page is unchanged.
                    if (Monitor.TryEnter(lockedMessages, 3000))
                    {
                        try
                        {
                            // Passes the page's time and BlockId bounds with +AdvanceMessageCount
                            // and one page size. With an empty page the bound getters throw, and
                            // the catch below logs it.
                            List<MCMessage> localmcMessages = this.Chat.MCDatabase.GetMcMessage(this.MessagesMaxTime, MessagesMinTime, MessagesMaxBlockId, MessagesMinBlockId, AdvanceMessageCount, MessageCount, MessageType);
                            if (localmcMessages.Count > 0)
                            {
                                ScrollToLocation = 0;
                                ScrollToType = ChatMessageLogScrollToType.Up;
                                // The new messages are prepended and then sorted, so the comparer
                                // fixes the final order. ScrollToType Up and location 0 are set
                                // first.
                                Messages.InsertRange(0, localmcMessages);
                                Messages.Sort(new MCMessageComparer());
                                Messages = new List<MCMessage>(Messages);
                            }

                            // Logs the page count whether or not anything was added.
                            StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog Up Chat.Id=" + Chat.Id + " Count=" + Messages.Count);
                        }
                        catch (Exception ex)
                        {
                            StaticConfig.LogHelper.AddLog("LogDebug.txt", this.Chat.Id + "Next Exception=" + ex.StackTrace);
                        }
                        finally
                        {
                            Monitor.Exit(lockedMessages);
                        }
                    }
                    else
                    {
                        StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog Up  Monitor.TryEnter False");
                    }
                }
            }));
        }

        /// <summary>
        /// Same steps as Up, but with a negative offset; it appends the results and sets
        /// ScrollToType to Next.
        /// </summary>
        public void Next()
        {
            StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog Next Chat.Id=" + Chat?.Id);

            if (this.Chat == null)
            {
                return;
            }

            this.DispatcherInvoke(new Action(() =>
            {
                if (!this.IsSearch)
                {
                    List<MCMessage> lockedMessages = this.mMessages;
                    if (Monitor.TryEnter(lockedMessages, 3000))
                    {
                        try
                        {
                            List<MCMessage> localmcMessages = this.Chat.MCDatabase.GetMcMessage(this.MessagesMaxTime, MessagesMinTime, MessagesMaxBlockId, MessagesMinBlockId, -AdvanceMessageCount, MessageCount, MessageType);
                            if (localmcMessages.Count > 0)
                            {
                                ScrollToLocation = 0;
                                ScrollToType = ChatMessageLogScrollToType.Next;
                                // Appended and then sorted. The page grows with each call and is
                                // not trimmed.
                                Messages.AddRange(localmcMessages);
                                Messages.Sort(new MCMessageComparer());
                                Messages = new List<MCMessage>(Messages);
                            }

                            StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog Next Chat.Id=" + Chat.Id + " Count=" + Messages.Count);
                        }
                        catch (Exception ex)
                        {
                            StaticConfig.LogHelper.AddLog("LogDebug.txt", this.Chat.Id + "Next Exception=" + ex.StackTrace);
                        }
                        finally
                        {
                            Monitor.Exit(lockedMessages);
                        }
                    }
                    else
                    {
                        StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog Next  Monitor.TryEnter False");
                    }
                }
            }));
        }

        /// <summary>
        /// Loads the default page for MessageType after clearing search state and the selected
        /// Message.
        /// </summary>
        public void Start()
        {
            StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog Start Chat.Id=" + Chat?.Id);

            if (this.Chat == null)
            {
                return;
            }

            this.DispatcherInvoke(new Action(() =>
            {
                // The search fields are cleared even if the lock below cannot be taken.
                SearchKey = null;
                SearchCount = 0;

                Message = null;

                {
                    // IsSearch is turned off before loading, so AddMessage, Up and Next act again
                    // afterwards.
                    IsSearch = false;

                    List<MCMessage> lockedMessages = this.mMessages;
                    if (Monitor.TryEnter(lockedMessages, 3000))
                    {
                        try
                        {
                            // An empty result keeps the old page in place rather than clearing it.
                            List<MCMessage> localmcMessages = this.Chat.MCDatabase.GetMcMessage(MessageType);
                            if (localmcMessages.Count > 0)
                            {
                                ScrollToLocation = 0;
                                ScrollToType = ChatMessageLogScrollToType.Bottom;
                                Messages = localmcMessages;
                            }

                            // CanUp and CanNext are set true only here, and only for MessageType
                            // All; for other types they keep their previous values.
                            linq.InvokeLoad(new Action(() =>
                            {
                                if (MessageType == MCMessageType.All)
                                {
                                    CanUp = true;
                                    CanNext = true;
                                }
                            }));

                            StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog Start Chat.Id=" + Chat.Id + " Count=" + Messages.Count);
                        }
                        catch (Exception ex)
                        {
                            StaticConfig.LogHelper.AddLog("LogDebug.txt", this.Chat.Id + "MCChatMessageLog Start Exception=" + ex.StackTrace);
                        }
                        finally
                        {
                            Monitor.Exit(lockedMessages);
                        }
                    }
                    else
                    {
                        StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog Start  Monitor.TryEnter False");
                    }
                }
            }));
        }

        /// <summary>
        /// Loads the window from Date to one month later for the current MessageType, after
        /// clearing search state.
        /// </summary>
        public void ToDate()
        {
            StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog ToDate Chat.Id=" + Chat?.Id);

            if (this.Chat == null)
            {
                return;
            }

            this.DispatcherInvoke(new Action(() =>
            {
                SearchKey = null;
                SearchCount = 0;

                Message = null;

                {
                    IsSearch = false;
                    List<MCMessage> lockedMessages = this.mMessages;
                    if (Monitor.TryEnter(lockedMessages, 3000))
                    {
                        try
                        {
                            // The time bounds come from DateStartTime and DateEndTime, both in UTC
                            // ticks.
                            List<MCMessage> localmcMessages = this.Chat.MCDatabase.GetMcMessage(this.DateStartTime, this.DateEndTime, MessageType);
                            // If the window holds no messages, the previous page stays shown while
                            // Date and ShowDate keep the new value.
                            if (localmcMessages.Count > 0)
                            {
                                ScrollToLocation = 0;
                                ScrollToType = ChatMessageLogScrollToType.Bottom;
                                Messages = localmcMessages;
                            }

                            StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog ToDate Chat.Id=" + Chat.Id + " Count=" + Messages.Count);
                        }
                        catch (Exception ex)
                        {
                            StaticConfig.LogHelper.AddLog("LogDebug.txt", this.Chat.Id + "ToDate Exception=" + ex.StackTrace);
                        }
                        finally
                        {
                            Monitor.Exit(lockedMessages);
                        }
                    }
                    else
                    {
                        StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog ToDate  Monitor.TryEnter False");
                    }
                }
            }));
        }

        /// <summary>
        /// Fills Dates, FileDates and ImageDates on a background task. Like SetDatesJson, it needs
        /// Chat to be set.
        /// </summary>
        public void SetDates()
        {
            Task.Run(new Action(() =>
            {
                // The values go through a JSON round trip: SetDatesJson packs the lists into
                // JArrays, and this callback converts each one back with linq.JSONStrToList.
                SetDatesJson(new Action<MCJsonResult>((jrResult) =>
                {
                    JObject joData = jrResult.Data as JObject;
                    // The fields are set directly on the pool thread without UpdateProperty, so
                    // bound views are not told about the new lists.
                    mAllDates = linq.JSONStrToList<DateTime>(joData["AllDates"]);
                    mFileDates = linq.JSONStrToList<DateTime>(joData["FileDates"]);
                    mImageDates = linq.JSONStrToList<DateTime>(joData["ImageDates"]);
                }));
            }));
        }

        /// <summary>
        /// Moves from search results to the page around MCBlockId. It does nothing unless IsSearch
        /// is true.
        /// </summary>
        public void ToMessage()
        {
            StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog ToMessage Chat.Id=" + Chat?.Id);

            if (this.Chat == null)
            {
                return;
            }

            this.DispatcherInvoke(new Action(() =>
            {
                SearchKey = null;
                SearchCount = 0;

                // Unlike Start and ToDate, this method loads only in search mode; SearchKey and
                // SearchCount are cleared either way.
                if (IsSearch)
                {
                    IsSearch = false;
                    List<MCMessage> lockedMessages = this.mMessages;
                    if (Monitor.TryEnter(lockedMessages, 3000))
                    {
                        try
                        {
                            // Passes MCBlockId with AdvanceMessageCount and AdvanceMessageCount +
                            // 1. With a page size of 20, these are 10 and 11.
                            List<MCMessage> localmcMessages = this.Chat.MCDatabase.GetMcMessage(MCBlockId, AdvanceMessageCount, AdvanceMessageCount + 1, MessageType);
                            if (localmcMessages.Count > 0)
                            {
                                ScrollToLocation = 0;
                                ScrollToType = ChatMessageLogScrollToType.Bottom;
                                // Message becomes the loaded entry whose BlockId equals MCBlockId,
                                // or null if the window does not contain it. It is set before
                                // Messages.
                                Message = MessagesDispatcherInvoke<MCMessage>(new Func<MCMessage>(() =>
                                {
                                    return localmcMessages.Find(message => message.BlockId == MCBlockId);
                                }));
                                Messages = localmcMessages;
                            }

                            StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog ToMessage Chat.Id=" + Chat.Id + " Count=" + Messages.Count);
                        }
                        catch (Exception ex)
                        {
                            StaticConfig.LogHelper.AddLog("LogDebug.txt", this.Chat.Id + "ToMessage Exception=" + ex.StackTrace);
                        }
                        finally
                        {
                            Monitor.Exit(lockedMessages);
                        }
                    }
                    else
                    {
                        StaticConfig.LogHelper.AddLog("LogDebug.txt", "MCChatMessageLog ToMessage  Monitor.TryEnter False");
                    }
                }
            }));
        }

        /// <summary>
        /// Updates SearchCount from the Count field of a result, on a background task.
        /// </summary>
        private void RefreshSearchCount(JObject joData)
        {
            Task.Run(new Action(() =>
            {
                // A result without Count leaves SearchCount as it was.
                if (joData["Count"] != null)
                {
                    // The setter runs on the pool thread, not through DispatcherInvoke.
                    SearchCount = linq.NumberToInt(joData["Count"]);
                }
            }));
        }

        /// <summary>
        /// True for null, or for a message whose BlockId is not on the page. New messages are
        /// judged by BlockId here, not by Id.
        /// </summary>
        private bool IsNewMessage(MCMessage msg)
        {
            return msg == null || !Messages.Exists(d => d.BlockId == msg.BlockId);
        }

        /// <summary>
        /// Same BlockId test as IsNewMessage.
        /// </summary>
        private bool IsNewUpMessage(MCMessage d)
        {
            return d == null || !this.Messages.Exists(x => x.BlockId == d.BlockId);
        }

        /// <summary>
        /// Same BlockId test as IsNewMessage.
        /// </summary>
        private bool IsNewNextMessage(MCMessage d)
        {
            return d == null || !this.Messages.Exists(x => x.BlockId == d.BlockId);
        }

        /// <summary>
        /// Same BlockId test as IsNewMessage.
        /// </summary>
        private bool IsNewDateMessage(MCMessage d)
        {
            return d == null || !this.Messages.Exists(x => x.BlockId == d.BlockId);
        }
    }
}
