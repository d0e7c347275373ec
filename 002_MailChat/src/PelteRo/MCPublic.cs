using System;
using System.Data;
using System.Data.SQLite;
using Newtonsoft.Json.Linq;

namespace PelteRo
{
    /// <summary>
    /// 邮箱公用：当前用户、同步锁、时间与转换
    /// </summary>
    public class MCPublic
    {
        public const string EXTENSION_WIN_UI_SYNC_LOCKED = "SyncLocked";
        public const string EXTENSION_WIN_UI_SYNC_WORKING = "SyncWorking";

        /// <summary>
        /// 同步邮件的锁
        /// </summary>
        public static readonly object MCMailboxMail_SYNC_LOCK = new object();
        /// <summary>
        /// 获取邮件头部的锁
        /// </summary>
        public static readonly object MCMailboxMail_FETCH_LOCK = new object();

        private static readonly MCPublic mInstance = new MCPublic();

        public static MCPublic I()
        {
            return mInstance;
        }

        /// <summary>
        /// 是否按页只取UID再取摘要（服务器支持CONDSTORE时，标记的变化由CHANGEDSINCE取得）
        /// </summary>
        public bool IsMessageSummaryEnable(MCMailboxCapabilities capabilities)
        {
            return capabilities.HasFlag(MCMailboxCapabilities.CONDSTORE);
        }

        public static string GetAppUserName()
        {
            return RIMLogic.Instance.GetAppUserName();
        }

        /// <summary>
        /// 邮箱已保存的账户（AccountType、cid与账户各列）
        /// </summary>
        public static DataTable GetOldOrAndNewMailbox(string strEmail)
        {
            return MySqliteHelper.ExecuteDataTable("Select M_ACCOUNT_TYPE As AccountType, M_CID As cid, * From M_ACCOUNT Where M_EMAIL = @Email", new SQLiteParameter("@Email", strEmail));
        }

        /// <summary>
        /// DNS信息中的邮箱域名（小写），没有时为null
        /// </summary>
        public static string GetevMail(string strInfo)
        {
            return string.IsNullOrWhiteSpace(strInfo) ? null : strInfo.Split(';')[0].Trim().ToLower();
        }

        /// <summary>
        /// 邮件列表显示的时间：今天为时:分，今年为月-日，否则为年-月-日
        /// </summary>
        public static string GetMailIndexString(long lngTicks)
        {
            DateTime dt = new DateTime(lngTicks);
            if (dt.Date == DateTime.Today)
            {
                return dt.ToString("HH:mm");
            }
            return dt.ToString(dt.Year == DateTime.Today.Year ? "MM-dd" : "yyyy-MM-dd");
        }

        public static long GetCurrentTicks()
        {
            return DateTime.Now.Ticks;
        }

        public static bool ConverStringToBool(string strValue)
        {
            return strValue != null && (strValue.Trim() == "1" || strValue.Trim().ToLower() == "true");
        }

        public static MCEmailMessageSummary CovertJSONToMessageSummary(string strJson)
        {
            return MCEmailMessageSummary.CreateMessageSummary(JObject.Parse(strJson));
        }
    }
}
