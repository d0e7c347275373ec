using System.Data;
using System.Threading;
using MailKit.Security;

namespace PelteRo
{
    /// <summary>
    /// 创建邮箱账户：收发服务器取自保存的邮箱设置（SydaRix_UserInfo），连接、登录并取得文件夹树
    /// </summary>
    public static class AccountFactory
    {
        /// <summary>
        /// 等待刷新文件夹的时间（毫秒）
        /// </summary>
        public static int RefreshFoldersTimeout = 60000;

        public static MCMailboxAccount BuildAccount(string strUser, string strEmail, string strPassword, int intAccountType)
        {
            if (string.IsNullOrEmpty(strPassword) && strEmail != null && strEmail == RIMLogic.Instance.GetAppUserName())
            {
                strPassword = RIMLogic.Instance.GetAppUserPassword();
            }
            MCMailboxAccount acc = MCMailboxAccount.Create(strUser, strEmail, strPassword);
            acc.EmailType = new MCMailboxAccount(intAccountType).EmailType;
            if (strEmail == null)
            {
                return acc;
            }
            DataRow drSetting = ServerContent.Instance.EmailSetting.GetFromSql(string.Format("Select * From SydaRix_UserInfo Where Domain = '{0}'", DataBase.StrTqSql(acc.EmailDomain)));
            acc.Setting = drSetting != null ? MCEmailSetting.CreateSettingFromRow(drSetting) : MCEmailSetting.CreateDefaultSetting(acc.EmailDomain, EncryptionType.EncryptionSSL, EncryptionType.EncryptionSSL);
            acc.ImapHost = acc.Setting.ImapDomain;
            acc.ImapPort = acc.Setting.ImapPort;
            acc.ImapSecureOption = acc.Setting.ImapEncryptionType == EncryptionType.EncryptionSSL ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None;
            acc.SmtpHost = acc.Setting.SmtpDomain;
            acc.SmtpPort = acc.Setting.SmtpPort;
            acc.SmtpSecureOption = acc.Setting.SmtpEncryptionType == EncryptionType.EncryptionSSL ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None;
            acc.Update();
            acc.Init();
            if (acc.CheckAccountConnect())
            {
                using (ManualResetEvent mreRefreshed = new ManualResetEvent(false))
                {
                    System.EventHandler<ResponseArgs> onResponse = (sdr, e) => mreRefreshed.Set();
                    acc.OnResponse += onResponse;
                    MCMailboxAccount.RefreshFolders(acc);
                    mreRefreshed.WaitOne(RefreshFoldersTimeout);
                    acc.OnResponse -= onResponse;
                }
            }
            acc.Refresh();
            return acc;
        }
    }
}
