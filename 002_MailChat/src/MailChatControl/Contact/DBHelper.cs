using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Threading;

namespace MailChatControl
{
    /// <summary>
    /// 联系人数据库（SQLite，位于用户数据目录）：查询与排队执行
    /// </summary>
    public static class DBHelper
    {
        /// <summary>
        /// SQL 中的布尔值：[0] 假，[1] 真
        /// </summary>
        public static readonly string[] SOME_BOOLEAN = new string[] { "0", "1" };

        private const string SQL_CREATE = "CREATE TABLE IF NOT EXISTS Mail (Mail TEXT PRIMARY KEY, GroupID TEXT, Name TEXT, IsContact INTEGER DEFAULT 0, IsImport INTEGER DEFAULT 0, IsCommon INTEGER DEFAULT 0, IsUser INTEGER DEFAULT 0, NoDisturb INTEGER DEFAULT 0, CreateTime INTEGER DEFAULT 0);"
            + "CREATE TABLE IF NOT EXISTS Contact (Mail TEXT PRIMARY KEY, IsImport INTEGER DEFAULT 0);";

        private static readonly object mLock = new object();
        private static readonly BlockingCollection<string> mQueue = new BlockingCollection<string>();
        private static readonly HashSet<string> mQueued = new HashSet<string>();
        private static string mDatabasePath;
        private static bool mCreated;
        private static int mPending;

        /// <summary>
        /// 数据库文件
        /// </summary>
        public static string DatabasePath
        {
            get { return mDatabasePath ?? Path.Combine(AppConfig.UserProfile, "MailChat.db"); }
            set
            {
                lock (mLock)
                {
                    mDatabasePath = value;
                    mCreated = false;
                }
            }
        }

        static DBHelper()
        {
            new Thread(RunQueue) { IsBackground = true, Name = "DBHelper" }.Start();
        }

        private static T Execute<T>(string strSQL, Func<SQLiteCommand, T> funRun)
        {
            lock (mLock)
            {
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + DatabasePath))
                {
                    conn.Open();
                    if (!mCreated)
                    {
                        using (SQLiteCommand cmdCreate = new SQLiteCommand(SQL_CREATE, conn))
                        {
                            cmdCreate.ExecuteNonQuery();
                        }
                        mCreated = true;
                    }
                    using (SQLiteCommand cmd = new SQLiteCommand(strSQL, conn))
                    {
                        return funRun(cmd);
                    }
                }
            }
        }

        /// <summary>
        /// 查询：先等排队的语句执行完
        /// </summary>
        public static DataTable ExecuteDataTable(string strSQL)
        {
            SpinWait.SpinUntil(() => Volatile.Read(ref mPending) == 0);
            return Execute(strSQL, cmd =>
            {
                DataTable dt = new DataTable();
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    dt.Load(reader);
                }
                return dt;
            });
        }

        private static int ExecuteNonQuery(string strSQL)
        {
            return Execute(strSQL, cmd => cmd.ExecuteNonQuery());
        }

        /// <summary>
        /// 排队执行
        /// </summary>
        public static void ExecuteSqlServerQueued(string strSQL)
        {
            lock (mQueued)
            {
                mQueued.Add(strSQL);
            }
            Interlocked.Increment(ref mPending);
            mQueue.Add(strSQL);
        }

        /// <summary>
        /// 排队执行，相同语句已在队列中时不再排队
        /// </summary>
        public static void ExecuteSqlServerOnlyFirstInQueue(string strSQL)
        {
            lock (mQueued)
            {
                if (!mQueued.Add(strSQL))
                {
                    return;
                }
            }
            Interlocked.Increment(ref mPending);
            mQueue.Add(strSQL);
        }

        private static void RunQueue()
        {
            foreach (string strSQL in mQueue.GetConsumingEnumerable())
            {
                lock (mQueued)
                {
                    mQueued.Remove(strSQL);
                }
                try
                {
                    ExecuteNonQuery(strSQL);
                }
                catch (Exception ex)
                {
                    Tools.Log.Error(ex.Message);
                }
                Interlocked.Decrement(ref mPending);
            }
        }

        public static bool GetBoolean(DataRow drRow, string strColumn)
        {
            return drRow.Table.Columns.Contains(strColumn) && GetBoolean(drRow[strColumn]);
        }

        public static bool GetBoolean(object objValue)
        {
            if (objValue == null || objValue == DBNull.Value)
            {
                return false;
            }
            if (objValue is bool)
            {
                return (bool)objValue;
            }
            string strValue = objValue.ToString();
            bool blnValue;
            return bool.TryParse(strValue, out blnValue) ? blnValue : GetInt64(strValue) != 0;
        }

        public static long GetInt64(object objValue)
        {
            long lonValue;
            return (objValue == null || objValue == DBNull.Value || !long.TryParse(objValue.ToString(), out lonValue)) ? 0 : lonValue;
        }
    }
}
