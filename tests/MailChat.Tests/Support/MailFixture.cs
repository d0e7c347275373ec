using System;
using Newtonsoft.Json.Linq;
using PelteRo;
using Xunit;

namespace MailChat.Tests.Support
{
    /// <summary>
    /// The mail tests' world: dovecot with one message in INBOX; the same user on the API server replacement
    /// (ServerFixture), with the IMAP server as its mailbox's mail setting there; the user logged in through
    /// LoginOAInstance; then the mail button's path (MainWindow.btnMail_Click): MCMailbox.InitData, which asks the server
    /// for the setting, and the sync of the current folder.
    /// </summary>
    public sealed class MailFixture : IDisposable
    {
        public MailDovecot Dovecot { get; } = new MailDovecot();

        public MailFixture()
        {
            ServerFixture.AddUser(MailDovecot.Mail, MailDovecot.Password);
            ServerFixture.State.MailSettings[MailDovecot.Mail] = new JObject
            {
                ["emailtype"] = "3", ["imap_ssl_host"] = "", ["imap_host"] = "127.0.0.1", ["imap_port"] = Dovecot.Port,
                ["smtp_ssl_host"] = "", ["smtp_host"] = "127.0.0.1", ["smtp_port"] = 25,
            };
            Dovecot.Deliver("Alice <alice@mail.example>", "Hello", "Body of the first mail");
            Assert.True(ServerFixture.Login(MailDovecot.Mail, MailDovecot.Password).Success);
            MCMailbox.Instance.InitData();
            MCMailbox.Instance.CurrentFolder.Synchronization();
        }

        public void Dispose()
        {
            Dovecot.Dispose();
        }
    }
}
