namespace MailChatControl
{
	/// <summary>
	/// 在本机登录过的邮箱（共用数据库的 login_history 表）
	/// </summary>
	public class MCLoginHistory
	{
		private static MCLoginHistory mInstance;
		private static object mInstanceLockObject = new object();
		public static MCLoginHistory Instance
		{
			get
			{
				lock (mInstanceLockObject)
				{
					if (mInstance == null)
					{
						mInstance = new MCLoginHistory();
					}
				}
				return mInstance;
			}
		}

		public bool Contain(string strMail)
		{
			return MCSharedDatabase.Instance.GetTable("select email from login_history where email = '" + SqlText(strMail) + "';").Rows.Count > 0;
		}

		public void Add(string strMail)
		{
			MCSharedDatabase.Instance.NonQuery("replace into login_history (email) values ('" + SqlText(strMail) + "');");
		}

		private static string SqlText(string strValue)
		{
			return strValue == null ? "" : strValue.Replace("'", "''");
		}
	}
}
