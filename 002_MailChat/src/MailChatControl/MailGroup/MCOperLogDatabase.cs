using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;

namespace MailChatControl
{
    /// <summary>
    /// 群与会话的本地数据库（SQLite，位于用户数据目录）：main 为 MCOperLog.db，record 为 MCOperLogRecord.db；
    /// 先 AddParameter 再执行带参数的语句
    /// </summary>
    public class MCOperLogDatabase
    {
        private const string SQL_CREATE = "CREATE TABLE IF NOT EXISTS main.[group] (id TEXT PRIMARY KEY, rename INT, group_name TEXT, group_notice TEXT, creator TEXT, create_time INT, isadmin INT, onlyinternal INT, onlyadmincanadd INT);"
            + "CREATE TABLE IF NOT EXISTS main.contact2 (name TEXT, contact_type INT, changed_contact INT, no_disturb INT, datetime INT);"
            + "CREATE TABLE IF NOT EXISTS record.session (topic TEXT, chat_type INT, required_rename INT, required_group_name TEXT, required_group_notice TEXT);";

        private static readonly object mLock = new object();

        private Dictionary<string, object> mParameters = new Dictionary<string, object>();

        public void AddParameter(string strName, object objValue)
        {
            mParameters[strName] = objValue;
        }

        /// <summary>
        /// 执行语句，用过的参数清空；listFiles 为语句涉及的本地文件（群与会话的语句没有）
        /// </summary>
        public int NonQuery(string strSQL, out List<string> listFiles)
        {
            listFiles = new List<string>();
            lock (mLock)
            {
                using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + Path.Combine(AppConfig.UserProfile, "MCOperLog.db")))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand("ATTACH DATABASE @record AS record;" + SQL_CREATE, conn))
                    {
                        cmd.Parameters.AddWithValue("@record", Path.Combine(AppConfig.UserProfile, "MCOperLogRecord.db"));
                        cmd.ExecuteNonQuery();
                    }
                    using (SQLiteCommand cmd = new SQLiteCommand(strSQL, conn))
                    {
                        foreach (KeyValuePair<string, object> kvParameter in mParameters)
                        {
                            cmd.Parameters.AddWithValue("@" + kvParameter.Key, kvParameter.Value);
                        }
                        mParameters.Clear();
                        return cmd.ExecuteNonQuery();
                    }
                }
            }
        }
    }
}
