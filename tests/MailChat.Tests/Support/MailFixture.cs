using System;
using System.Collections.Generic;
using System.IO;
using MailChatControl;
using MailChatServer;
using Newtonsoft.Json.Linq;
using PelteRo;

namespace MailChat.Tests.Support
{
    /// <summary>
    /// The mail tests' world: dovecot with one message in INBOX, the API server replacement with the same user and
    /// the IMAP server as its mail setting, a fresh data folder, the user logged in (with the mail right) and the
    /// mailbox loaded as the mail button loads it.
    /// </summary>
    public sealed class MailFixture : IDisposable
    {
        public const ulong RIGHT_MAIL = 0xff00000000000002;

        public MailDovecot Dovecot { get; } = new MailDovecot();
        public MCApiServer Server { get; } = new MCApiServer();
        public string Uid { get; }
        private readonly string mProfile = Path.Combine(Path.GetTempPath(), "MailFixture-" + Guid.NewGuid().ToString("N"));

        public MailFixture()
        {
            AppConfig.UserProfile = mProfile;
            Server.Start(0);
            Uid = Server.State.AddUser(MailDovecot.Mail).Uid;
            Server.State.MailDefaults = new JObject
            {
                ["emailtype"] = "3", ["imap_ssl_host"] = "", ["imap_host"] = "127.0.0.1", ["imap_port"] = Dovecot.Port,
                ["smtp_ssl_host"] = "", ["smtp_host"] = "127.0.0.1", ["smtp_port"] = 25,
            };
            Dovecot.Deliver("Alice <alice@mail.example>", "Hello", "Body of the first mail");
            RIMLogic.Instance.Login(MailDovecot.Mail, MailDovecot.Mail, MailDovecot.Password, "token", RIGHT_MAIL);
            MCEmailSetting.CreateSetting("mail.example", MailCheck()).AddMCEmailSettingDatabase();
            MCMailbox.Instance.InitData();
        }

        /// <summary>
        /// The data of /mail/check, as MCServer.MailSetting asks for it
        /// </summary>
        public JObject MailCheck()
        {
            return (JObject)Tools.HttpHelper.HttpRequestPost(Server.BaseUrl + "/mail/check", new Dictionary<string, string> { ["uid"] = Uid, ["mail"] = MailDovecot.Mail })["data"];
        }

        public void Dispose()
        {
            Server.Stop();
            Dovecot.Dispose();
            try
            {
                Directory.Delete(mProfile, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
