using System.Data;
using System.Data.SQLite;

namespace PelteRo
{
    /// <summary>
    /// 账户与文件夹的数据库（M_ACCOUNT、M_FOLDER，在MySqliteHelper的数据库中）
    /// </summary>
    public class MailDb
    {
        public static MailDb Database { get; } = new MailDb();

        /// <summary>
        /// 账户的文件夹（ID、ParentId与M_FOLDER各列）
        /// </summary>
        public DataTable GetFolders(int intAccountId)
        {
            return MySqliteHelper.ExecuteDataTable("Select M_ID As ID, M_PARENT_ID As ParentId, * From M_FOLDER Where M_ACCOUNT_ID = @ID Order By M_SORT_ID, M_ID", new SQLiteParameter("@ID", intAccountId));
        }

        /// <summary>
        /// 账户的数据已改变
        /// </summary>
        public void DataChanged(MCMailboxAccount account)
        {
            MCMailbox.Instance.DataChanged();
        }

        /// <summary>
        /// 保存账户（按邮箱地址；新账户取得ID）
        /// </summary>
        public void Update(MCMailboxAccount account)
        {
            DataTable dt = MySqliteHelper.ExecuteDataTable("Select M_ID From M_ACCOUNT Where M_EMAIL = @EMAIL", new SQLiteParameter("@EMAIL", account.Email));
            if (dt.Rows.Count > 0)
            {
                account.Id = System.Convert.ToInt32(dt.Rows[0]["M_ID"]);
            }
            SQLiteParameter[] parameters = new SQLiteParameter[]
            {
                new SQLiteParameter("@ID", account.Id), new SQLiteParameter("@USER", account.User), new SQLiteParameter("@EMAIL", account.Email),
                new SQLiteParameter("@ACCOUNT_TYPE", (int)System.Enum.Parse(typeof(MailChatControl.MCLoginType), account.EmailType)), new SQLiteParameter("@CID", account.StrCid),
                new SQLiteParameter("@IMAP_HOST", account.ImapHost), new SQLiteParameter("@IMAP_PORT", account.ImapPort), new SQLiteParameter("@IMAP_SECURE", (int)account.ImapSecureOption),
                new SQLiteParameter("@SMTP_HOST", account.SmtpHost), new SQLiteParameter("@SMTP_PORT", account.SmtpPort), new SQLiteParameter("@SMTP_SECURE", (int)account.SmtpSecureOption),
                new SQLiteParameter("@CREATED_AT", account.CreatedAt), new SQLiteParameter("@LAST_ACTIVATE", account.LastActivate),
            };
            if (account.Id == 0)
            {
                account.Id = MySqliteHelper.ExecuteInsert("Insert Into M_ACCOUNT(M_USER, M_EMAIL, M_ACCOUNT_TYPE, M_CID, M_IMAP_HOST, M_IMAP_PORT, M_IMAP_SECURE, M_SMTP_HOST, M_SMTP_PORT, M_SMTP_SECURE, M_CREATED_AT, M_LAST_ACTIVATE) "
                    + "Values(@USER, @EMAIL, @ACCOUNT_TYPE, @CID, @IMAP_HOST, @IMAP_PORT, @IMAP_SECURE, @SMTP_HOST, @SMTP_PORT, @SMTP_SECURE, @CREATED_AT, @LAST_ACTIVATE)", parameters);
                return;
            }
            MySqliteHelper.ExecuteNonQuery("Update M_ACCOUNT Set M_USER = @USER, M_ACCOUNT_TYPE = @ACCOUNT_TYPE, M_CID = @CID, M_IMAP_HOST = @IMAP_HOST, M_IMAP_PORT = @IMAP_PORT, M_IMAP_SECURE = @IMAP_SECURE, "
                + "M_SMTP_HOST = @SMTP_HOST, M_SMTP_PORT = @SMTP_PORT, M_SMTP_SECURE = @SMTP_SECURE, M_LAST_ACTIVATE = @LAST_ACTIVATE Where M_ID = @ID", parameters);
        }
    }
}
