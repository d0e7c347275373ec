/*
 * Holds one mail domain's IMAP and SMTP server settings and moves them between JSON, database rows
 * and a settings table. Instances come from three kinds of factories: a JSON object, where a
 * non-empty SSL host selects SSL encryption; a DataRow read back from the table; or fixed
 * defaults. AddMCEmailSettingDatabase and RemoveMCEmailSettingDatabase write or delete the row for
 * Domain through DataBase.ExecuteSql against ServerContent.Instance.EmailSetting, and the Thread
 * variants queue the same work on the thread pool. Encryption types are stored as integers and
 * cast back on read, so the enum's numeric values must stay stable.
 */
using System;
using Tools;
using MailKit;
using System.Data;
using System.Data.SQLite;
using Newtonsoft.Json.Linq;
using System.Windows;

namespace PelteRo
{
    public class MCEmailSetting
    {
        #region 属性

        private string mDomain;

        private string mEmailType;

        /// <summary>
        /// The IMAP and SMTP fields stay at their defaults (null, 0 and the enum's default value)
        /// unless a factory or setter fills them.
        /// </summary>
        private string mImapDomain;
        private int mImapPort;
        private EncryptionType mImapEncryptionType;
        private string mSmtpDomain;
        private int mSmtpPort;
        private EncryptionType mSmtpEncryptionType;
        /// <summary>
        /// Starts as Seen, so a new setting reminds about messages that lack the Seen flag unless a
        /// caller changes it.
        /// </summary>
        private MessageFlags mRemindFlags = MessageFlags.Seen;
        #endregion

        /// <summary>
        /// 邮件缺少这些标记时提醒（默认：未读）
        /// </summary>
        public MessageFlags RemindFlags
        {
            get
            {
                return this.mRemindFlags;
            }
            set
            {
                this.mRemindFlags = value;
            }
        }

        /// <summary>
        /// get or set domain
        /// </summary>
        public string Domain
        {
            get
            {
                return this.mDomain;
            }
            set
            {
                this.mDomain = value;
            }
        }

        public string EmailType
        {
            get
            {
                return this.mEmailType;
            }
            set
            {
                this.mEmailType = value;
            }
        }

        /// <summary>
        /// get or set imapDomain
        /// </summary>
        public string ImapDomain
        {
            get
            {
                return this.mImapDomain;
            }
            set
            {
                this.mImapDomain = value;
            }
        }

        /// <summary>
        /// get or set imapPort
        /// </summary>
        public int ImapPort
        {
            get
            {
                return this.mImapPort;
            }
            set
            {
                this.mImapPort = value;
            }
        }

        /// <summary>
        /// get or set ImapEncryptionType
        /// </summary>
        public EncryptionType ImapEncryptionType
        {
            get
            {
                return this.mImapEncryptionType;
            }
            set
            {
                this.mImapEncryptionType = value;
            }
        }

        /// <summary>
        /// get or set smtpDomain
        /// </summary>
        public string SmtpDomain
        {
            get
            {
                return this.mSmtpDomain;
            }
            set
            {
                this.mSmtpDomain = value;
            }
        }

        /// <summary>
        /// get or set smtpPort
        /// </summary>
        public int SmtpPort
        {
            get
            {
                return this.mSmtpPort;
            }
            set
            {
                this.mSmtpPort = value;
            }
        }

        /// <summary>
        /// get or set SmtpEncryptionType
        /// </summary>
        public EncryptionType SmtpEncryptionType
        {
            get
            {
                return this.mSmtpEncryptionType;
            }
            set
            {
                this.mSmtpEncryptionType = value;
            }
        }

        /// <summary>
        /// Each key read here must be present, because a missing key makes the indexer return null
        /// and ToString then throws. A port that is not a plain integer, including an empty one,
        /// makes int.Parse throw a FormatException.
        /// </summary>
        public static MCEmailSetting CreateSetting(string strDomain, JObject joData)
        {
            MCEmailSetting mailSetting = new MCEmailSetting();
            mailSetting.mDomain = strDomain;
            mailSetting.EmailType = joData["emailtype"].ToString().Trim();

            // The SSL host takes precedence: for example, if imap_ssl_host is "a" and imap_host is
            // "b", the host becomes "a" with SSL. Only when the SSL host is blank after trimming
            // is the plain host used, with no encryption. Both branches read the same imap_port
            // key.
            if (joData["imap_ssl_host"].ToString().Trim() != "")
            {
                mailSetting.ImapDomain = joData["imap_ssl_host"].ToString().Trim();
                mailSetting.ImapPort = int.Parse(joData["imap_port"].ToString().Trim());
                mailSetting.ImapEncryptionType = EncryptionType.EncryptionSSL;
            }
            else
            {
                mailSetting.ImapDomain = joData["imap_host"].ToString().Trim();
                mailSetting.ImapPort = int.Parse(joData["imap_port"].ToString().Trim());
                mailSetting.ImapEncryptionType = EncryptionType.EncryptionNone;
            }

            // Same choice as for IMAP: a non-blank smtp_ssl_host means SSL, otherwise smtp_host
            // with no encryption, and smtp_port is used either way.
            if (joData["smtp_ssl_host"].ToString().Trim() != "")
            {
                mailSetting.SmtpDomain = joData["smtp_ssl_host"].ToString().Trim();
                mailSetting.SmtpPort = int.Parse(joData["smtp_port"].ToString().Trim());
                mailSetting.SmtpEncryptionType = EncryptionType.EncryptionSSL;
            }
            else
            {
                mailSetting.SmtpDomain = joData["smtp_host"].ToString().Trim();
                mailSetting.SmtpPort = int.Parse(joData["smtp_port"].ToString().Trim());
                mailSetting.SmtpEncryptionType = EncryptionType.EncryptionNone;
            }
            return mailSetting;
        }

        /// <summary>
        /// Expects a row with the columns written by AddMCEmailSettingDatabase. The encryption
        /// columns hold the integers cast from EncryptionType there.
        /// </summary>
        public static MCEmailSetting CreateSettingFromRow(DataRow drRow)
        {
            MCEmailSetting mailSetting = new MCEmailSetting();
            mailSetting.mDomain = drRow["Domain"].ToString().Trim();
            mailSetting.EmailType = drRow["EmailType"].ToString().Trim();

            // Only the domain column is checked for DBNull. If the domain is present but the port
            // is DBNull, its ToString gives an empty string and int.Parse throws. If the domain is
            // DBNull, the IMAP fields keep their defaults.
            if (!Convert.IsDBNull(drRow["ImapDomain"]))
            {
                mailSetting.ImapDomain = drRow["ImapDomain"].ToString().Trim();
                mailSetting.ImapPort = int.Parse(drRow["ImapPort"].ToString().Trim());
                mailSetting.ImapEncryptionType = (EncryptionType)Convert.ToInt32(drRow["ImapEncryptionType"]);
            }

            if (!Convert.IsDBNull(drRow["SmtpDomain"]))
            {
                mailSetting.SmtpDomain = drRow["SmtpDomain"].ToString().Trim();
                mailSetting.SmtpPort = int.Parse(drRow["SmtpPort"].ToString().Trim());
                mailSetting.SmtpEncryptionType = (EncryptionType)Convert.ToInt32(drRow["SmtpEncryptionType"]);
            }
            return mailSetting;
        }

        /// <summary>
        /// Both default overloads fix EmailType to "3" and the ports to 993 and 994. They differ
        /// only in whether the hosts are built in or passed by the caller.
        /// </summary>
        public static MCEmailSetting CreateDefaultSetting(string strDomain, EncryptionType etImap, EncryptionType etSmtp)
        {
            MCEmailSetting mailSetting = new MCEmailSetting();
            mailSetting.mDomain = strDomain;
            mailSetting.EmailType = "3";
            mailSetting.ImapDomain = "imap.ym.163.com";
            mailSetting.ImapPort = 993;
            mailSetting.ImapEncryptionType = etImap;
            mailSetting.SmtpDomain = "smtp.ym.163.com";
            mailSetting.SmtpPort = 994;
            mailSetting.SmtpEncryptionType = etSmtp;
            return mailSetting;
        }

        public static MCEmailSetting CreateDefaultSetting(string strDomain, string strImapDomain, EncryptionType etImap, string strSmtpDomain, EncryptionType etSmtp)
        {
            MCEmailSetting mailSetting = new MCEmailSetting();
            mailSetting.mDomain = strDomain;
            mailSetting.EmailType = "3";
            mailSetting.ImapDomain = strImapDomain;
            mailSetting.ImapPort = 993;
            mailSetting.ImapEncryptionType = etImap;
            mailSetting.SmtpDomain = strSmtpDomain;
            mailSetting.SmtpPort = 994;
            mailSetting.SmtpEncryptionType = etSmtp;
            return mailSetting;
        }

        /// <summary>
        /// The pop columns are always written as an empty string and 0, since nothing on this class
        /// supplies them.
        /// </summary>
        public void AddMCEmailSettingDatabase()
        {
            string strpopDomain = "";
            int pPort = 0;

            string strImapDomain = "";
            int imapPort = 0;

            string strSmtpDomain = "";
            int sPort = 0;

            {
                strImapDomain = ImapDomain;
                imapPort = ImapPort;
                strSmtpDomain = SmtpDomain;
                sPort = SmtpPort;
            }

            // With Insert or replace, SQLite deletes any existing row that clashes on a unique
            // constraint of the table and then inserts this one, so saving again updates rather
            // than duplicating, as far as the table's keys allow. Every value goes inside quotes,
            // the numbers included. The enums are written as their integer values.
            string strSql = string.Format(@"Insert or replace Into SydaRix_UserInfo(Domain,EmailType,
            popDomain,popPort,ImapDomain,ImapPort,ImapEncryptionType,
            SmtpDomain,SmtpPort,SmtpEncryptionType) Values('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}','{8}','{9}')",
                        DataBase.StrTqSql(Domain), DataBase.StrTqSql(EmailType),
                        DataBase.StrTqSql(strpopDomain), pPort, DataBase.StrTqSql(strImapDomain), imapPort, (int)ImapEncryptionType,
                        DataBase.StrTqSql(strSmtpDomain), sPort, (int)SmtpEncryptionType);
            DataBase.ExecuteSql(ServerContent.Instance.EmailSetting, strSql);
        }

        /// <summary>
        /// Fire-and-forget: the caller gets no completion signal and no exception back. An
        /// exception thrown inside the queued work is unhandled on a pool thread.
        /// </summary>
        public void ThreadAddMCEmailSettingDatabase()
        {
            System.Threading.ThreadPool.QueueUserWorkItem(delegate {
                AddMCEmailSettingDatabase();
            });
        }

        /// <summary>
        /// Deletes every row whose Domain matches, not only one.
        /// </summary>
        public void RemoveMCEmailSettingDatabase()
        {
            string strSql = string.Format(@"Delete From SydaRix_UserInfo Where Domain='{0}'",
                        DataBase.StrTqSql(Domain));
            DataBase.ExecuteSql(ServerContent.Instance.EmailSetting, strSql);
        }

        /// <summary>
        /// A queued remove and a queued add for the same domain may run in either order, so the
        /// final state of the table is not guaranteed when both are queued close together.
        /// </summary>
        public void ThreadRemoveMCEmailSettingDatabase()
        {
            System.Threading.ThreadPool.QueueUserWorkItem(delegate {
                RemoveMCEmailSettingDatabase();
            });
        }
    }
}
