using System.Linq;
using MailChat.Tests.Support;
using MailChatControl;
using MailKit;
using MimeKit;
using Newtonsoft.Json.Linq;
using PelteRo;
using Xunit;

namespace MailChat.Tests
{
    public class MailTests : IClassFixture<MailFixture>
    {
        private readonly MailFixture mFixture;

        public MailTests(MailFixture fixture)
        {
            mFixture = fixture;
        }

        [Fact]
        public void AccountConnectsAndListsFolders()
        {
            MCMailboxAccount account = MCMailbox.Instance.AllAccounts[0];

            Assert.True(account.CheckClient());
            Assert.Equal(new[] { "Inbox", "Drafts", "Sent", "Trash" }, account.Childs[0].Childs.Select(f => f.SysName));
        }

        [Fact]
        public void SyncInboxAndReadMessage()
        {
            MCMailboxFolder inbox = MCMailbox.Instance.CurrentFolder;

            inbox.Synchronization();

            MCMailboxMail mail = inbox.Mails.Single(m => m.Subject == "Hello");
            Assert.Equal("alice@mail.example", ((MailboxAddress)mail.From[0]).Address);
            Assert.Contains("Body of the first mail", inbox.GetMessage(mail.UID).TextBody);
            Assert.True(inbox.Unread >= 1);
        }

        [Fact]
        public void UnreadSummaryIsStoredAndReadBack()
        {
            MCEmailMessageSummary summary = MCEmailMessageSummary.CreateMessageSummary(JObject.Parse("{'seek-id':'77','name':'Bob','address':'bob@mail.example','title':'Stored','isUnRead':'true','time':'1700000000000'}"));
            summary.Data = JObject.Parse("{'body':{'content':'Stored body'},'receiveTime':1700000000000}");
            MCEmailMessageSummary.ThreadRefreshDatabase(summary);
            MCEmailMessageSummary.AllEmail.Clear();

            MCEmailMessageSummary.LoadDataBase(MCMailbox.Instance.CurrentAccount, MCMailbox.Instance.CurrentFolder.FullName);

            MCEmailMessageSummary stored = MCEmailMessageSummary.AllEmail[new UniqueId(77)];
            Assert.Equal("Stored", stored.Title);
            Assert.Equal("bob@mail.example", stored.From);
            Assert.True(stored.IsUnread);
            Assert.Contains("Stored body", stored.Content);
        }

        [Fact]
        public void MailSettingsFromServerAnswer()
        {
            MCEmailSetting.CreateSetting("other.example", mFixture.MailCheck()).AddMCEmailSettingDatabase();

            MCEmailSetting setting = MCEmailSetting.CreateSettingFromRow(ServerContent.Instance.EmailSetting.GetFromSql("Select * From SydaRix_UserInfo Where Domain = 'other.example'"));

            Assert.Equal("127.0.0.1", setting.ImapDomain);
            Assert.Equal(mFixture.Dovecot.Port, setting.ImapPort);
            Assert.Equal(EncryptionType.EncryptionNone, setting.ImapEncryptionType);
        }

        [Fact]
        public void WebMailUnreadBadge()
        {
            NativeModeConfig.Modeconfig.nativeInfo = mFixture.Server.BaseUrl + "/eis/native?";
            string id = mFixture.Server.State.AddWebMail(MailDovecot.Mail, "carol@mail.example", "Web mail");

            MCEmailManage.Instance.ReadEmailIndex();
            Assert.True(MCEmailManage.Instance.HasMail);

            MCEmailManage.Instance.ReadEmail(id);
            MCEmailManage.Instance.ReadEmailIndex();
            Assert.False(MCEmailManage.Instance.HasMail);
        }

        [Fact]
        public void UnreadPollerCountsNewMail()
        {
            MCEmailImapManage poller = new MCEmailImapManage();
            Assert.True(poller.Connect(MCMailbox.Instance.AllAccounts[0].Setting).IsSucceed);
            Assert.True(poller.Authenticate(MailDovecot.Mail, MailDovecot.Password).IsSucceed);
            Assert.True(poller.OpenInbox() && poller.RefreshOldUnread());
            int unread = poller.UnreadCount;

            mFixture.Dovecot.Deliver("Dave <dave@mail.example>", "Later", "Arrived while polling");

            Assert.True(poller.RefreshNewUnread());
            Assert.Equal(unread + 1, poller.UnreadCount);
            Assert.Contains(poller.UnreadMessage, m => m.Title == "Later");
        }

        [Fact]
        public void WrongPasswordIsAFailedConnection()
        {
            MCEmailImapManage poller = new MCEmailImapManage();
            poller.Connect(MCMailbox.Instance.AllAccounts[0].Setting);

            MCServerResult result = poller.Authenticate(MailDovecot.Mail, "wrong");

            Assert.False(result.IsSucceed);
            Assert.False(poller.IsAuthenticate);
        }
    }
}
