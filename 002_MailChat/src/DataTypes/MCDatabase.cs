using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tools;

namespace MailChatControl
{
    /// <summary>
    /// 会话的本地消息库：账号的 SQLite 文件（用户数据目录下的 Chat_{账号}.db）中此会话的消息（会话id为空时为账号的全部消息），
    /// 首次打开时建表。列为消息类从行中读取的字段
    /// </summary>
    public class MCDatabase
    {
        private const string SQL_CREATE = "CREATE TABLE IF NOT EXISTS message (_id INTEGER PRIMARY KEY AUTOINCREMENT, MessageId TEXT NOT NULL UNIQUE, ChatId TEXT, "
            + "MessageType TEXT NOT NULL, FromMail TEXT, ToMail TEXT, ChatType INT NOT NULL DEFAULT 0, Time BIGINT NOT NULL DEFAULT 0, Direction INT NOT NULL DEFAULT 0, "
            + "ServerBlockId BIGINT NOT NULL DEFAULT 0, IsRepeal INT NOT NULL DEFAULT 0, RepealFrom TEXT, Failure BIGINT NOT NULL DEFAULT 0, UpdateFlag INT NOT NULL DEFAULT 0, "
            + "Text TEXT, Message BLOB, OAId TEXT, OAType INT NOT NULL DEFAULT 0, OATitle TEXT, OAFrom TEXT, OAFromName TEXT, OAUrl TEXT, HistoryId TEXT, Expire BIGINT NOT NULL DEFAULT 0, "
            + "Telephone TEXT, DialTelephone TEXT, MediaType INT NOT NULL DEFAULT 0, IsShare INT NOT NULL DEFAULT 0, MediaTitle TEXT, MediaText TEXT, MediaUrl TEXT, MediaIco TEXT, "
            + "MediaBanner TEXT, MediaPic TEXT, MediaSourceIco TEXT, MediaSourceName TEXT, FileName TEXT, Sender TEXT, Hint TEXT, DialId TEXT, CallType INT NOT NULL DEFAULT 0, "
            + "Caller TEXT, Called TEXT, StartTime BIGINT NOT NULL DEFAULT 0, EndTime BIGINT NOT NULL DEFAULT 0);"
            + "CREATE INDEX IF NOT EXISTS message_chat ON message (ChatId, Time);";
        private const string SQL_COLUMNS = "MessageId, ChatId, MessageType, FromMail, ToMail, ChatType, Time, Direction, ServerBlockId, IsRepeal, RepealFrom, Failure, Text, Message";
        private const int PAGE_SIZE = 20;

        private static SafeDictionary<string, MCDatabase> mDatabases = new SafeDictionary<string, MCDatabase>();
        private static HashSet<string> mCreated = new HashSet<string>();

        private MCAccount mMcAccount;
        private string mChatId;

        public MCAccount McAccount
        {
            get { return mMcAccount; }
        }

        private string DatabasePath
        {
            get { return Path.Combine(AppConfig.UserProfile, "Chat_" + mMcAccount.Id + ".db"); }
        }

        private MCDatabase(MCAccount mcaAccount, string strChatId)
        {
            mMcAccount = mcaAccount;
            mChatId = strChatId;
        }

        public static MCDatabase GetMcDatabase(MCAccount mcaAccount, string strChatId = null)
        {
            string strKey = mcaAccount.Id + "|" + (strChatId ?? "").ToLower();
            lock (mDatabases.Lock)
            {
                MCDatabase mcdDatabase;
                if (!mDatabases.TryGetValue(strKey, out mcdDatabase))
                {
                    mcdDatabase = new MCDatabase(mcaAccount, strChatId);
                    mDatabases[strKey] = mcdDatabase;
                }
                return mcdDatabase;
            }
        }

        /// <summary>
        /// 登录账号中此会话（对方或群id）的消息库
        /// </summary>
        public static MCDatabase FindMcDatabaseFromPhoneOrGroupId(string strId)
        {
            return GetMcDatabase(MCAccount.Default, strId);
        }

        /// <summary>
        /// 写入或更新一条消息（按消息id）
        /// </summary>
        public static void RefreshMessage(MCMessage mcmMessage)
        {
            MCAccount mcaAccount = mcmMessage.Chat == null ? MCAccount.Default : mcmMessage.Chat.McAccount;
            GetMcDatabase(mcaAccount, mcmMessage.mChatId ?? mcmMessage.ServerId).Upsert(mcmMessage);
        }

        public MCGroup GetMcGroup(string strGroupId)
        {
            return MCGroup.MCGroupFromId(strGroupId);
        }

        #region 聊天记录窗口的查询（按时间升序）

        /// <summary>
        /// 最新一页的某类消息
        /// </summary>
        public List<MCMessage> GetMcMessage(MCMessageType mcmtType)
        {
            return Reverse(Select(TypeWhere(mcmtType), "Time DESC", PAGE_SIZE));
        }

        /// <summary>
        /// inAdvance 大于0：早于最小时间的 inCount 条；小于0：晚于最大时间的；为0：两个时间之间的
        /// </summary>
        public List<MCMessage> GetMcMessage(long lonMaxTime, long lonMinTime, long lonMaxBlockId, long lonMinBlockId, int inAdvance, int inCount, MCMessageType mcmtType = MCMessageType.All)
        {
            string strType = TypeWhere(mcmtType);
            if (inAdvance > 0)
            {
                return Reverse(Select(strType + " AND Time < @p0", "Time DESC", inCount, lonMinTime));
            }
            if (inAdvance < 0)
            {
                return Select(strType + " AND Time > @p0", "Time ASC", inCount, lonMaxTime);
            }
            return Select(strType + " AND Time >= @p0 AND Time <= @p1", "Time ASC", inCount, lonMinTime, lonMaxTime);
        }

        /// <summary>
        /// 一段时间（UTC 的 DateTime.Ticks）内的某类消息
        /// </summary>
        public List<MCMessage> GetMcMessage(long lonStartTicks, long lonEndTicks, MCMessageType mcmtType)
        {
            long lonEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks;
            return Select(TypeWhere(mcmtType) + " AND Time >= @p0 AND Time <= @p1", "Time ASC", -1,
                (lonStartTicks - lonEpoch) / TimeSpan.TicksPerMillisecond, (lonEndTicks - lonEpoch) / TimeSpan.TicksPerMillisecond);
        }

        /// <summary>
        /// 一条消息（本地行号）与它之前 inBefore 条、之后 inAfter 条的某类消息
        /// </summary>
        public List<MCMessage> GetMcMessage(long lonBlockId, int inBefore, int inAfter, MCMessageType mcmtType)
        {
            List<MCMessage> listResult = Reverse(Select(TypeWhere(mcmtType) + " AND _id <= @p0", "_id DESC", inBefore + 1, lonBlockId));
            listResult.AddRange(Select(TypeWhere(mcmtType) + " AND _id > @p0", "_id ASC", inAfter, lonBlockId));
            return listResult;
        }

        /// <summary>
        /// 有某类消息的日期（本地时间）
        /// </summary>
        public List<DateTime> GetMessageDates(MCMessageType mcmtType)
        {
            return Table("SELECT DISTINCT Time FROM message WHERE " + ChatWhere() + " AND " + TypeWhere(mcmtType)).Rows.Cast<DataRow>()
                .Select(drRow => NHConvert.GetStamp2DateTime(drRow[0].ToString()).Date).Distinct().ToList();
        }

        /// <summary>
        /// 一行（本地行号）的Json消息，没有时为 null
        /// </summary>
        public JObject GetContentFromBlockId(long lonBlockId)
        {
            DataTable dtTable = Table("SELECT Message FROM message WHERE _id = @p0", lonBlockId);
            return dtTable.Rows.Count == 0 ? null : MCConvert.JsonToJObject(MCUtil.MessageContentToStr(dtTable.Rows[0][0] as byte[]));
        }

        public MCMessage GetMcMessageFromBlockId(long lonBlockId)
        {
            return Select("_id = @p0", "_id", 1, lonBlockId).FirstOrDefault();
        }

        #endregion

        #region 消息块与本地消息的查询（按时间降序）

        public MCMessage GetMcMessageFromMessageId(string strMessageId)
        {
            return Select("MessageId = @p0", "_id", 1, strMessageId).FirstOrDefault();
        }

        public List<MCMessage> SelectLatest(int inCount)
        {
            return Select("1 = 1", "Time DESC", inCount);
        }

        public List<MCMessage> SelectBefore(long lonTime, int inCount)
        {
            return Select("Time < @p0", "Time DESC", inCount, lonTime);
        }

        public List<MCMessage> SelectLater(long lonTime, int inCount)
        {
            return Select("Time > @p0", "Time ASC", inCount, lonTime);
        }

        /// <summary>
        /// 最新消息所在块的消息
        /// </summary>
        public List<MCMessage> SelectFirstBlock(int inCount)
        {
            return Select("ServerBlockId = (SELECT ServerBlockId FROM message WHERE " + ChatWhere() + " ORDER BY Time DESC LIMIT 1)", "Time DESC", inCount);
        }

        /// <summary>
        /// 本地消息所在的块，从新到旧
        /// </summary>
        public List<long> SelectBlockIds()
        {
            return Table("SELECT DISTINCT ServerBlockId FROM message WHERE " + ChatWhere() + " ORDER BY ServerBlockId DESC").Rows.Cast<DataRow>()
                .Select(drRow => Convert.ToInt64(drRow[0])).ToList();
        }

        public long GetLastServerBlockId()
        {
            object objMax = Table("SELECT MAX(ServerBlockId) FROM message WHERE " + ChatWhere()).Rows[0][0];
            return objMax is DBNull ? 0 : Convert.ToInt64(objMax);
        }

        /// <summary>
        /// 这些消息已在本地时所在的块，否则为一个新块
        /// </summary>
        public long SelectBlock(List<string> listIds)
        {
            foreach (string strId in listIds)
            {
                MCMessage mcmMessage = GetMcMessageFromMessageId(strId);
                if (mcmMessage != null && mcmMessage.mServerBlockId > 0)
                {
                    return mcmMessage.mServerBlockId;
                }
            }
            return GetLastServerBlockId() + 1;
        }

        public void UpdateBlock(long lonSmallerBlockId, long lonBiggerBlockId)
        {
            NonQuery("UPDATE message SET ServerBlockId = @p0 WHERE " + ChatWhere() + " AND ServerBlockId = @p1", lonSmallerBlockId, lonBiggerBlockId);
        }

        public List<MCMessage> SelectFailure(long lonMinTime, long lonMaxTime, int inCount)
        {
            return Select("Failure <> 0 AND Time >= @p0 AND Time <= @p1", "Time ASC", inCount, lonMinTime, lonMaxTime);
        }

        public List<MCMessage> SelectCopy(long lonTime)
        {
            return Select("MessageType = @p0 AND Time = @p1", "_id", -1, MCMessageType.COPY.ToString(), lonTime);
        }

        public void IncreaseUpdateFlag(string strMessageId, int inDelta)
        {
            NonQuery("UPDATE message SET UpdateFlag = UpdateFlag + @p0 WHERE MessageId = @p1", inDelta, strMessageId);
        }

        public void UpdateFailed(MCMessage mcmMessage)
        {
            NonQuery("UPDATE message SET Failure = @p0 WHERE MessageId = @p1", mcmMessage.mFailure, mcmMessage.MessageId);
        }

        public void Delete(string strMessageId)
        {
            NonQuery("DELETE FROM message WHERE MessageId = @p0", strMessageId);
        }

        #endregion

        /// <summary>
        /// 按消息id写入或更新，记下本地行号
        /// </summary>
        public void Upsert(MCMessage mcmMessage)
        {
            string strText = mcmMessage is MCMessageChanged ? ((MCMessageChanged)mcmMessage).ChangedMessageId
                : mcmMessage is MCMessageHint ? ((MCMessageHint)mcmMessage).Hint
                : mcmMessage is MCMessageNotice ? ((MCMessageNotice)mcmMessage).Notice
                : mcmMessage is MCMessageText ? ((MCMessageText)mcmMessage).Text
                : mcmMessage.mMessage;
            object[] arrValues =
            {
                mcmMessage.MessageId, mcmMessage.mChatId ?? mcmMessage.ServerId, mcmMessage.MessageType.ToString(), mcmMessage.From, mcmMessage.To,
                mcmMessage.McType == MCMessageType.GroupMessage ? 1 : 0, mcmMessage.mTime, mcmMessage.mDirection, mcmMessage.mServerBlockId,
                mcmMessage.mIsRepeal, mcmMessage.RepealFrom, mcmMessage.mFailure, strText,
                Encoding.UTF8.GetBytes(mcmMessage.GetJsonMessage().ToString(Formatting.None)),
            };
            string[] arrColumns = SQL_COLUMNS.Split(',').Select(s => s.Trim()).ToArray();
            lock (mDatabases.Lock)
            {
                string strSet = string.Join(", ", arrColumns.Select((s, i) => s + " = @p" + i));
                if (NonQuery("UPDATE message SET " + strSet + " WHERE MessageId = @p0", arrValues) == 0)
                {
                    NonQuery("INSERT INTO message (" + SQL_COLUMNS + ") VALUES (" + string.Join(", ", arrColumns.Select((s, i) => "@p" + i)) + ")", arrValues);
                }
            }
            mcmMessage.BlockId = Convert.ToInt64(Table("SELECT _id FROM message WHERE MessageId = @p0", mcmMessage.MessageId).Rows[0][0]);
        }

        private string ChatWhere()
        {
            return mChatId == null ? "1 = 1" : "ChatId = '" + mChatId.Replace("'", "''") + "' COLLATE NOCASE";
        }

        private static string TypeWhere(MCMessageType mcmtType)
        {
            return mcmtType == MCMessageType.All || mcmtType == MCMessageType.None ? "1 = 1" : "MessageType = '" + mcmtType + "'";
        }

        private static List<MCMessage> Reverse(List<MCMessage> listMessage)
        {
            listMessage.Reverse();
            return listMessage;
        }

        private List<MCMessage> Select(string strWhere, string strOrder, int inLimit, params object[] arrValues)
        {
            DataTable dtTable = Table("SELECT * FROM message WHERE " + ChatWhere() + " AND " + strWhere + " ORDER BY " + strOrder + " LIMIT " + inLimit, arrValues);
            return MCMessageHandle.AnalysisMessages(dtTable, true);
        }

        private SQLiteConnection Open()
        {
            SQLiteConnection conn = new SQLiteConnection("Data Source=" + DatabasePath);
            conn.Open();
            lock (mCreated)
            {
                if (mCreated.Add(DatabasePath))
                {
                    using (SQLiteCommand cmdCreate = new SQLiteCommand(SQL_CREATE, conn))
                    {
                        cmdCreate.ExecuteNonQuery();
                    }
                }
            }
            return conn;
        }

        private SQLiteCommand Command(SQLiteConnection conn, string strSQL, object[] arrValues)
        {
            SQLiteCommand cmd = new SQLiteCommand(strSQL, conn);
            for (int i = 0; i < arrValues.Length; i++)
            {
                cmd.Parameters.AddWithValue("@p" + i, arrValues[i] ?? DBNull.Value);
            }
            return cmd;
        }

        private DataTable Table(string strSQL, params object[] arrValues)
        {
            lock (mDatabases.Lock)
            {
                using (SQLiteConnection conn = Open())
                using (SQLiteCommand cmd = Command(conn, strSQL, arrValues))
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    DataTable dtTable = new DataTable();
                    dtTable.Load(reader);
                    return dtTable;
                }
            }
        }

        private int NonQuery(string strSQL, params object[] arrValues)
        {
            lock (mDatabases.Lock)
            {
                using (SQLiteConnection conn = Open())
                using (SQLiteCommand cmd = Command(conn, strSQL, arrValues))
                {
                    return cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
