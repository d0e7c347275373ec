using System.Data.SQLite;
using System.Linq;
using System.Threading;
using MailChat.Tests.Support;
using MailChatControl;
using MailKit;
using MailKit.Search;
using MimeKit;
using Newtonsoft.Json.Linq;
using PelteRo;
using Xunit;

namespace MailChat.Tests
{
    [Collection(ServerFixture.Collection)]
    public class MailTests : IClassFixture<MailFixture>
    {
        private readonly MailFixture mFixture;

        public MailTests(MailFixture fixture)
        {
            mFixture = fixture;
        }

        [Fact]
        public void AccountFromTheServersMailSettingConnectsAndListsFolders()
        {
            MCMailboxAccount account = MCMailbox.Instance.AllAccounts[0];

            Assert.Equal("127.0.0.1", account.ImapHost);
            Assert.Equal(mFixture.Dovecot.Port, account.ImapPort);
            Assert.Equal(EncryptionType.EncryptionNone, account.Setting.ImapEncryptionType);
            Assert.True(account.CheckClient());
            Assert.Equal(new[] { "Inbox", "Drafts", "Sent", "Trash" }, account.Childs[0].Childs.Select(f => f.SysName));
        }

        [Fact]
        public void MailButtonSyncsInboxAndMessageIsRead()
        {
            MCMailboxFolder inbox = MCMailbox.Instance.CurrentFolder;

            MCMailboxMail mail = inbox.Mails.Single(m => m.Subject == "Hello");
            Assert.Equal("alice@mail.example", ((MailboxAddress)mail.From[0]).Address);
            Assert.Contains("Body of the first mail", inbox.GetMessage(mail.UID).TextBody);
            Assert.True(inbox.Unread >= 1);

            uint lastUid = inbox.LastUID;
            inbox.LastUID = inbox.Folder.Search(SearchQuery.All).Max(u => u.Id);
            int newMails = new MCMailboxFolderParameter(inbox).NewMailCount;
            inbox.LastUID = lastUid;
            Assert.Equal(0, newMails);
        }

        [Fact]
        public void UnreadSummaryIsStoredAndReadBackWithItsReadState()
        {
            MCEmailMessageSummary summary = MCEmailMessageSummary.CreateMessageSummary(JObject.Parse("{'seek-id':'77','name':'Bob','address':'bob@mail.example','title':'Say \"hi\"','isUnRead':'true','time':'1700000000000'}"));
            summary.Data = JObject.Parse("{'body':{'content':'Stored body'},'receiveTime':1700000000000}");
            MCEmailMessageSummary.ThreadRefreshDatabase(summary);
            MCEmailMessageSummary.AllEmail.Clear();

            MCEmailMessageSummary.LoadDataBase(MCMailbox.Instance.CurrentAccount, MCMailbox.Instance.CurrentFolder.FullName);

            MCEmailMessageSummary stored = MCEmailMessageSummary.AllEmail[new UniqueId(77)];
            Assert.Equal("Say \"hi\"", stored.Title);
            Assert.Equal("bob@mail.example", stored.From);
            Assert.True(stored.IsUnread);
            Assert.Contains("Stored body", stored.Content);

            summary.IsUnread = false;
            MCEmailMessageSummary.ThreadRefreshDatabase(summary);
            MCEmailMessageSummary.AllEmail.Clear();
            MCEmailMessageSummary.LoadDataBase(MCMailbox.Instance.CurrentAccount, MCMailbox.Instance.CurrentFolder.FullName);

            Assert.False(MCEmailMessageSummary.AllEmail[new UniqueId(77)].IsUnread);
        }

        [Fact]
        public void WebMailUnreadBadge()
        {
            NativeModeConfig.Modeconfig.nativeInfo = ServerFixture.Server.BaseUrl + "/eis/native?";
            ServerFixture.AddUser("erin@webmail.test");
            ServerFixture.State.AddWebMail("erin@webmail.test", "frank@webmail.test", "Not this user's");

            MCEmailManage.Instance.ReadEmailIndex();
            Assert.False(MCEmailManage.Instance.HasMail);

            string id = ServerFixture.State.AddWebMail(MailDovecot.Mail, "carol@mail.example", "Web mail");
            MCEmailManage.Instance.ReadEmailIndex();
            Assert.True(MCEmailManage.Instance.HasMail);

            MCEmailManage.Instance.ReadEmail(id);
            Assert.False(MCEmailManage.Instance.HasMail);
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

        [Fact]
        public void RefreshOtherDropsThePlaceholderOfAFolderWithStoredChildren()
        {
            MCMailboxAccount account = MCMailbox.Instance.AllAccounts[0];
            MCMailboxFolder parent = new MCMailboxFolder(account) { Name = "Projects", FullName = "Projects" };
            MCMailboxFolder child = new MCMailboxFolder(account) { Name = "2026", FullName = "Projects/2026", ParentName = "Projects" };
            parent.Save();
            child.Save();
            parent.Childs.Add(new MCMailboxFolder(account));

            parent.RefreshOther();
            bool blnDropped = SpinWait.SpinUntil(() => parent.Childs.Count == 0, 5000);
            MySqliteHelper.ExecuteNonQuery("Delete From M_FOLDER Where M_ID In (@PARENT, @CHILD)", new SQLiteParameter("@PARENT", parent.Id), new SQLiteParameter("@CHILD", child.Id));

            Assert.True(blnDropped);
        }
    }
}
