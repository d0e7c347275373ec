using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using MailChatControl;

namespace PelteRo
{
    /// <summary>
    /// 邮箱数据库（SQLite，位于用户数据目录）：账户、文件夹（M_*）与网页邮箱、设置、摘要（SydaRix_*）各表，首次打开时建表
    /// </summary>
    public static class MySqliteHelper
    {
        private const string SQL_CREATE =
            "CREATE TABLE IF NOT EXISTS M_ACCOUNT (M_ID INTEGER PRIMARY KEY AUTOINCREMENT, M_USER TEXT, M_EMAIL TEXT UNIQUE, M_ACCOUNT_TYPE INTEGER DEFAULT 0, M_CID TEXT, M_IMAP_HOST TEXT, M_IMAP_PORT INTEGER, M_IMAP_SECURE INTEGER, M_SMTP_HOST TEXT, M_SMTP_PORT INTEGER, M_SMTP_SECURE INTEGER, M_CREATED_AT INTEGER, M_LAST_ACTIVATE INTEGER);"
            + "CREATE TABLE IF NOT EXISTS M_FOLDER (M_ID INTEGER PRIMARY KEY AUTOINCREMENT, M_ACCOUNT_ID INTEGER, M_PARENT_ID INTEGER DEFAULT 0, M_PARENT_NAME TEXT, M_NAME TEXT, M_SOURCE_NAME TEXT, M_TYPE TEXT, M_FULL_NAME TEXT, M_FLAGS TEXT, M_COUNT INTEGER DEFAULT 0, M_UNREAD INTEGER DEFAULT 0, M_SHOW INTEGER DEFAULT 1, M_REFRESH INTEGER DEFAULT 1, M_REMIND INTEGER DEFAULT 1, M_LAST_UID INTEGER DEFAULT 0, M_LAST_TS INTEGER DEFAULT 0, M_CREATED_AT INTEGER DEFAULT 0, M_LAST_ACTIVATE INTEGER DEFAULT 0, M_SORT_ID INTEGER DEFAULT 0, M_EXIST INTEGER DEFAULT 1);"
            + "CREATE TABLE IF NOT EXISTS SydaRix_ServerHost (Language TEXT, Domain TEXT, EisHost TEXT, DomainCn4e TEXT, IsBeiAn TEXT, RealDomain TEXT, ServerHostAddress TEXT, ServerApiHost TEXT, ServerApiFrontHost TEXT);"
            + "INSERT INTO SydaRix_ServerHost(Language) SELECT 'zh-cn' WHERE NOT EXISTS (SELECT 1 FROM SydaRix_ServerHost);"
            + "CREATE TABLE IF NOT EXISTS SydaRix_Nativeinfo (DomainCn4e TEXT PRIMARY KEY, Domain TEXT, AccessToken TEXT DEFAULT '');"
            + "INSERT INTO SydaRix_Nativeinfo(DomainCn4e, Domain) SELECT '', '' WHERE NOT EXISTS (SELECT 1 FROM SydaRix_Nativeinfo);"
            + "CREATE TABLE IF NOT EXISTS SydaRix_EmailSummary (Account TEXT, Folder TEXT, Id TEXT, FromName TEXT, FromAddress TEXT, Title TEXT, IsUnRead TEXT, Time INTEGER, Content TEXT, PRIMARY KEY (Account, Folder, Id));"
            + "CREATE TABLE IF NOT EXISTS SydaRix_UserInfo (Domain TEXT PRIMARY KEY, EmailType TEXT, popDomain TEXT, popPort INTEGER, ImapDomain TEXT, ImapPort INTEGER, ImapEncryptionType INTEGER, SmtpDomain TEXT, SmtpPort INTEGER, SmtpEncryptionType INTEGER);"
            + "CREATE TABLE IF NOT EXISTS SydaRix_dw_ip_all (ip TEXT, tag TEXT);";

        private static readonly object mLock = new object();
        private static string mDatabasePath;
        private static bool mCreated;

        /// <summary>
        /// 数据库文件
        /// </summary>
        public static string DatabasePath
        {
            get { return mDatabasePath ?? Path.Combine(AppConfig.UserProfile, "Mailbox.db"); }
            set
            {
                lock (mLock)
                {
                    mDatabasePath = value;
                    mCreated = false;
                }
            }
        }

        private static T Execute<T>(string strSQL, SQLiteParameter[] parameters, Func<SQLiteCommand, T> funRun)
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
                        cmd.Parameters.AddRange(parameters);
                        return funRun(cmd);
                    }
                }
            }
        }

        public static DataTable ExecuteDataTable(string strSQL, params SQLiteParameter[] parameters)
        {
            return Execute(strSQL, parameters, cmd =>
            {
                DataTable dt = new DataTable();
                using (SQLiteDataReader reader = cmd.ExecuteReader())
                {
                    dt.Load(reader);
                }
                return dt;
            });
        }

        public static int ExecuteNonQuery(string strSQL, params SQLiteParameter[] parameters)
        {
            return Execute(strSQL, parameters, cmd => cmd.ExecuteNonQuery());
        }

        /// <summary>
        /// 执行插入，返回新行的ID
        /// </summary>
        public static int ExecuteInsert(string strSQL, params SQLiteParameter[] parameters)
        {
            return Execute(strSQL, parameters, cmd =>
            {
                cmd.ExecuteNonQuery();
                return (int)cmd.Connection.LastInsertRowId;
            });
        }
    }
}
