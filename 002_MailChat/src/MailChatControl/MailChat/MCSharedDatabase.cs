using System.Data;
using System.Data.SQLite;
using System.IO;

namespace MailChatControl
{
	/// <summary>
	/// 各账号共用的本地数据库（SQLite，用户数据目录下的 Shared.db）：保存的登录账号与登录过的邮箱
	/// </summary>
	public class MCSharedDatabase
	{
		private const string SQL_CREATE = "CREATE TABLE IF NOT EXISTS login (email TEXT PRIMARY KEY, name TEXT, pinyin TEXT, phone_id TEXT, password TEXT, RememberPassword INT NOT NULL DEFAULT 0, AutoLogin INT NOT NULL DEFAULT 0, eis_ts BIGINT NOT NULL DEFAULT 0, lastTime BIGINT NOT NULL DEFAULT 0, serviceinfo TEXT, EIS_SERVICE INT NOT NULL DEFAULT 0, MAIL_SERVICE INT NOT NULL DEFAULT 0, OA_SERVICE INT NOT NULL DEFAULT 0, CRM_SERVICE INT NOT NULL DEFAULT 0);"
			+ "CREATE TABLE IF NOT EXISTS login_history (email TEXT PRIMARY KEY);";

		private static MCSharedDatabase mInstance;
		private static object mInstanceLockObject = new object();
		public static MCSharedDatabase Instance
		{
			get
			{
				lock (mInstanceLockObject)
				{
					if (mInstance == null)
					{
						mInstance = new MCSharedDatabase();
					}
				}
				return mInstance;
			}
		}

		private bool mCreated;

		private SQLiteConnection Open()
		{
			SQLiteConnection conn = new SQLiteConnection("Data Source=" + Path.Combine(AppConfig.UserProfile, "Shared.db"));
			conn.Open();
			if (!mCreated)
			{
				using (SQLiteCommand cmdCreate = new SQLiteCommand(SQL_CREATE, conn))
				{
					cmdCreate.ExecuteNonQuery();
				}
				mCreated = true;
			}
			return conn;
		}

		public DataTable GetTable(string strSQL)
		{
			lock (this)
			{
				using (SQLiteConnection conn = Open())
				using (SQLiteCommand cmd = new SQLiteCommand(strSQL, conn))
				using (SQLiteDataReader reader = cmd.ExecuteReader())
				{
					DataTable dt = new DataTable();
					dt.Load(reader);
					return dt;
				}
			}
		}

		public int NonQuery(string strSQL)
		{
			lock (this)
			{
				using (SQLiteConnection conn = Open())
				using (SQLiteCommand cmd = new SQLiteCommand(strSQL, conn))
				{
					return cmd.ExecuteNonQuery();
				}
			}
		}
	}
}
