using System;
using MailChat.Tests.Support;
using MailChatControl;
using MailKit.Security;
using MailTalk;
using PelteRo;
using Xunit;

namespace MailChat.Tests
{
    [Collection(ServerFixture.Collection)]
    public class MiscTests
    {
        [Fact]
        public void ASentNoticeIsFetchedIntoTheNoticeList()
        {
            ServerFixture.AddUser("notice@misc.test");
            Assert.True(ServerFixture.Login("notice@misc.test").Success);

            MCServerResult mcsrSend = MCServer.Instance.SendSystemNotice("Maintenance", "<p>Down at 22:00</p>", "notice@misc.test", false, false);
            bool blnLoaded = GlobalVariables.NoticeManage.LoadMore(false);

            Assert.True(mcsrSend.isSucceed, mcsrSend.msg);
            Assert.True(blnLoaded);
            MCNotice mcnNotice = Assert.Single(GlobalVariables.NoticeManage.Datas);
            Assert.Equal("Maintenance", mcnNotice.Subject);
            Assert.Equal("<p>Down at 22:00</p>", mcnNotice.HtmlContent);
            Assert.Equal(1, GlobalVariables.NoticeManage.TotalPageFlagBool);
        }

        [Fact]
        public void FeedbackIsMailedToTheAssistantThroughTheSendersSmtpServer()
        {
            using (MiscSmtp smtp = new MiscSmtp())
            {
                MCMailboxAccount mcmaAccount = MCMailboxAccount.Create("feedback@misc.test", "feedback@misc.test", "secret");
                mcmaAccount.SmtpHost = "127.0.0.1";
                mcmaAccount.SmtpPort = smtp.Port;
                mcmaAccount.SmtpSecureOption = SecureSocketOptions.None;
                MCMailbox.Instance.AllAccounts[int.MaxValue] = mcmaAccount;
                Language.MailFeedbackPost = "The chat list flickers";

                bool blnSent = Language.SendMail(mcmaAccount.Email, PhysicsMail.mMailTo, Language.MailFeedback, Language.MailFeedbackPost, "", "");
                MCMailbox.Instance.AllAccounts.Remove(int.MaxValue);

                Assert.True(blnSent);
                string strMail = Assert.Single(smtp.Received());
                Assert.Contains("X-RcptTo: assistant@service.example", strMail);
                Assert.Contains("From: feedback@misc.test", strMail);
                Assert.Contains("The chat list flickers", strMail);
            }
        }

        [Fact]
        public void AnUpdateIsOfferedOnlyWhenTheServerHasOneForAnOlderVersion()
        {
            bool blnDefault = MCUpdate.Instance.CheckUpdate();
            Version verDefault = MCUpdate.Instance.Version;
            ServerFixture.State.UpdateUrl = "http://127.0.0.1/MailChat-99.exe";
            ServerFixture.State.AppVersion = Tools.MCConstant.Instance._CurrentVersionNumber;
            bool blnCurrent = MCUpdate.Instance.CheckUpdate();
            ServerFixture.State.AppVersion = "99.0.0.0";
            ServerFixture.State.UpdateMd5 = "0123456789abcdef0123456789abcdef";
            bool blnOlder = MCUpdate.Instance.CheckUpdate();

            Assert.False(blnDefault);
            Assert.Equal(new Version(1, 7, 5, 3), verDefault);
            Assert.False(blnCurrent);
            Assert.True(blnOlder);
            Assert.True(MCUpdate.Instance.Succeed);
            Assert.Equal(new Version(99, 0, 0, 0), MCUpdate.Instance.Version);
            Assert.Equal("http://127.0.0.1/MailChat-99.exe", MCUpdate.Instance.Url);
            Assert.Equal("0123456789abcdef0123456789abcdef", MCUpdate.Instance.MD5);
        }

        [Fact]
        public void EachAccountsParametersKeepTheirOwnRefreshTimes()
        {
            MCParameter mcpA = new MCParameter(new MailTalk.Login.Account { Uid = "parameter-a" });
            MCParameter mcpB = new MCParameter(new MailTalk.Login.Account { Uid = "parameter-b" });

            mcpA.RefreshChatLastTime = 100;
            mcpB.RefreshChatLastTime = 200;

            Assert.Equal(100, mcpA.RefreshChatLastTime);
            Assert.Equal(200, mcpB.RefreshChatLastTime);
        }

        [Fact]
        public void DialingWithoutAPhoneBoxReportsTheCallAsNeverConnected()
        {
            BriPhoneHandle bphHandle = new BriPhoneHandle();
            DialResult drResult = null;
            bphHandle.BriPhoneDialResult += (sender, e) => drResult = e.Value;
            bphHandle.Init(IntPtr.Zero);
            bphHandle.Dial("chat", "dial-1", "13800000000", "13900000000");

            Assert.Null(bphHandle.DefaultChannel);
            Assert.Equal("dial-1", drResult.DialId);
            Assert.Equal("13900000000", drResult.Called);
            Assert.Equal(0, drResult.StartTime);
            Assert.NotEqual(0, drResult.EndTime);
        }
    }
}
