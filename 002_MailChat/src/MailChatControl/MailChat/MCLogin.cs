/*
 * Keeps the saved login accounts in memory and stores them in the shared local database's login
 * table. InitLogins reads every row through GetLoginFromRow, fills both the bindable Logins list
 * and the email-keyed lookup used by GetLogin, then raises InitEnd from a background thread.
 * Changes to an account go back through RefreshDatabase, which writes the row on a worker thread
 * and records the email in the login history. Passwords are held decrypted in memory and
 * AES-encrypted in the table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Data;
using System.Threading;

namespace MailChatControl
{
	/// <summary>
	/// 登录的账号
	/// </summary>
	public class MCLogin
	{
		private MCMail mMail;
		private string mPassword; // 加密后的密码
		private bool mIsHistory;
		private bool mRememberPassword;
		private bool mAutoLogin;
		private Int64 mEisTs;
		private Int64 mLastTime;
		private string mServiceInfo;
		private Int32 mEisService;
		private Int32 mMailService;
		private Int32 mOAService;
		private Int32 mCRMService;

		/// <summary>
		/// Email-keyed lookup filled by InitLogins. Entries stay until RemoveLoadedMail drops them,
		/// because InitLogins overwrites entries but never clears the map.
		/// </summary>
		private static Dictionary<string, MCLogin> mAllLogin = new Dictionary<string, MCLogin>();

		/// <summary>
		/// 获得账号
		/// </summary>
		/// <param name="strMail"></param>
		/// <returns></returns>
		public static MCLogin GetLogin(string strMail)
		{
			MCLogin mcl;
			// Returns null instead of throwing when the email was never loaded or has since been
			// removed.
			if (!mAllLogin.TryGetValue(strMail, out mcl))
				return null;

			return mcl;
		}

		/// <summary>
		/// 删除登出账号
		/// </summary>
		/// <param name="strMail"></param>
		/// <returns></returns>
		public static void RemoveLoadedMail(string strMail)
		{
			mAllLogin.Remove(strMail);
		}

		public MCMail Mail { get => mMail; set => mMail = value; }
		public string Password { get => mPassword; set => mPassword = value; }
		public bool IsHistory { get => mIsHistory; set => mIsHistory = value; }
		public bool RememberPassword { get => mRememberPassword; set => mRememberPassword = value; }
		public bool AutoLogin { get => mAutoLogin; set => mAutoLogin = value; }
		public Int64 EisTs { get => mEisTs; set => mEisTs = value; }
		public Int64 LastTime { get => mLastTime; set => mLastTime = value; }
		public string ServiceInfo { get => mServiceInfo; set => mServiceInfo = value; }
		public Int32 EisService { get => mEisService; set => mEisService = value; }
		public Int32 MailService { get => mMailService; set => mMailService = value; }
		public Int32 OAService { get => mOAService; set => mOAService = value; }
		public Int32 CRMService { get => mCRMService; set => mCRMService = value; }


		/// <summary>
		/// 把datarow转换为MCLogin
		/// </summary>
		/// <param name="drLogin"></param>
		/// <returns></returns>
		public static MCLogin GetLoginFromRow(DataRow drLogin)
		{
			MCMail mcmMail = MCMail.CreatMCMail(drLogin.Field<string>("email"));
			mcmMail.Alias = drLogin.Field<string>("name");
			mcmMail.Pinyin2 = drLogin.Field<string>("pinyin");
			mcmMail.PhoneIndex = drLogin.Field<string>("phone_id");

			MCLogin mcl = new MCLogin();
			mcl.Mail = mcmMail;
			// The table holds the AES-encrypted form. The in-memory Password is the decrypted
			// text, and RunRefreshDatabase encrypts it again before writing.
			mcl.Password = Tools.AESHelper.AESDecrypt(drLogin.Field<string>("password"));
			mcl.mIsHistory = MCLoginHistory.Instance.Contain(mcmMail.Email);
			// Flags are stored as integers. Only 1 counts as true, so both 0 and 2 read as false.
			mcl.RememberPassword = drLogin.Field<int>("RememberPassword") == 1 ? true : false;
			mcl.AutoLogin = drLogin.Field<int>("AutoLogin") == 1 ? true : false;
			mcl.mEisTs = drLogin.Field<Int64>("eis_ts");
			mcl.mLastTime = drLogin.Field<Int64>("lastTime");
			mcl.mServiceInfo = drLogin.Field<string>("serviceinfo");
			mcl.mEisService = drLogin.Field<Int32>("EIS_SERVICE");
			mcl.mMailService = drLogin.Field<Int32>("MAIL_SERVICE");
			mcl.mOAService = drLogin.Field<Int32>("OA_SERVICE");
			mcl.mCRMService = drLogin.Field<Int32>("CRM_SERVICE");

			return mcl;
		}

		public static event EventHandler InitEnd;
		private static void OnInitEnd()
		{
			// Resets bindings so controls bound to Logins redraw once after the bulk load.
			Logins.ResetBindings();
			if (InitEnd != null)
				InitEnd(null, new EventArgs());
		}

		private static BindingList<MCLogin> mLogins = new BindingList<MCLogin>();
		public static BindingList<MCLogin> Logins { get => mLogins; set => mLogins = value; }

		/// <summary>
		/// 读取本地保存的账号
		/// </summary>
		public static void InitLogins()
		{
			// Clears only the list; mAllLogin keeps its older entries.
			Logins.Clear();
			// Rows are ordered by AutoLogin ascending, so accounts with AutoLogin 0 come before
			// those with 1, and within each group the most recent lastTime comes first.
			DataTable dt = MCSharedDatabase.Instance.GetTable("select * from login order by AutoLogin, lastTime desc;");
			foreach (DataRow dr in dt.Rows)
			{
				MCLogin mcl = GetLoginFromRow(dr);
				Logins.Add(mcl);
				// A repeated email overwrites the earlier map entry, while Logins still holds both
				// objects.
				mAllLogin[mcl.Mail.Email] = mcl;
			}

			// The end notification runs on a separate thread, so InitEnd handlers do not run on
			// the caller's thread.
			Thread thread = new Thread(new ThreadStart(OnInitEnd));
			thread.Name = "MCSession.OnInitEnd";
			thread.Start();
		}

		/// <summary>
		/// 删除账号
		/// </summary>
		/// <param name="mc"></param>
		public static void RemoveLogin(MCLogin mc)
		{
			// Removes the list entry and the table row but leaves mAllLogin unchanged;
			// RemoveLoadedMail clears that entry.
			Logins.Remove(mc);
			MCSharedDatabase.Instance.NonQuery("delete from login where email = '" + SqlText(mc.Mail.Email) + "';");
		}

		public void RefreshDatabase()
		{
			Thread thread = new Thread(new ThreadStart(RunRefreshDatabase));
			thread.Name = "MCSession.RunRefreshDatabase";
			thread.Start();
		}

		public void RunRefreshDatabase()
		{
			// Encrypts before writing so the stored value matches what GetLoginFromRow decrypts.
			string strPassword = Tools.AESHelper.AESEncrypt(Password);
			// REPLACE INTO overwrites any row that conflicts on a unique key, so saving an
			// existing account updates it instead of adding a copy. Booleans are written as 1 or 0
			// to match the reads in GetLoginFromRow.
			MCSharedDatabase.Instance.NonQuery("replace into login (email, name, pinyin, phone_id, password, RememberPassword, AutoLogin, eis_ts, lastTime, serviceinfo, EIS_SERVICE, MAIL_SERVICE, OA_SERVICE, CRM_SERVICE) values ('" + SqlText(Mail.Email) + "', '" + SqlText(Mail.Alias) + "', '" + SqlText(Mail.Pinyin2) + "', '" + SqlText(Mail.PhoneIndex) + "', '" + SqlText(strPassword) + "', " + (RememberPassword ? 1 : 0).ToString() + @", " + (AutoLogin ? 1 : 0).ToString() + @", " + EisTs.ToString() + @", " + LastTime.ToString() + @", '" + SqlText(ServiceInfo) + "', " + EisService + @", " + MailService + @", " + OAService + @", " + CRMService + ");");
			MCLoginHistory.Instance.Add(Mail.Email);
		}

		private static string SqlText(string strValue)
		{
			// Doubles single quotes so values fit inside the quoted SQL literals, for example
			// O'Neil becomes O''Neil. A null value becomes an empty string.
			return strValue == null ? "" : strValue.Replace("'", "''");
		}
	}
}
