using System;
using System.Collections.Generic;
using System.Linq;
using MailChat.Tests.Support;
using MailChatControl;
using MailChatServer;
using MailTalk.Login;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MailChat.Tests
{
    [Collection(ServerFixture.Collection)]
    public class ServerTests
    {
        [Fact]
        public void ServerTxtPointsMCServerAndThePushAddressAtItsServers()
        {
            MCServerResult<long> mcsrTime = MCServer.Instance.AppSystemTime();

            Assert.Equal(ServerFixture.Server.BaseUrl, MCServer.DOMAIN);
            Assert.Equal(ServerFixture.PushAddress, MCServer.PUSH_DOMAIN);
            Assert.True(mcsrTime.isSucceed);
            Assert.InRange(mcsrTime.obj, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 60);
        }

        [Fact]
        public void LoginVerifiesThePasswordThenSetsTheUidAndSavesTheAccount()
        {
            MCApiState.User user = ServerFixture.AddUser("login@server.test", "right");
            user.Rights = 0x2;

            LoginOAInstance wrong = ServerFixture.Login("login@server.test", "wrong");
            LoginOAInstance inst = ServerFixture.Login("login@server.test", "right");
            MCLogin.InitLogins();

            Assert.False(wrong.Success);
            Assert.NotNull(wrong.Account);
            Assert.Equal(MCApiState.WRONG_PASSWORD, wrong.ErrorCode);
            Assert.True(inst.Success, inst.ErrorMessage);
            Assert.Equal(user.Uid, inst.Token);
            Assert.Equal(user.Uid, Tools.MCDataSave.Instance._Uid);
            Assert.Equal("1", inst.Account.MailCount);
            Assert.True(user.LoggedIn);
            Assert.Contains(MCLogin.Logins, l => l.Mail.Email == "login@server.test");
            Assert.True(MCLoginHistory.Instance.Contain("login@server.test"));
            Assert.True(PelteRo.RIMLogic.Instance.RightLogic(0x2));
            Assert.False(PelteRo.RIMLogic.Instance.RightLogic(0xff00000000000002));
        }

        [Fact]
        public void ANewDeviceIsAuthorisedAfterTheAuthorisationMail()
        {
            MCApiState.User user = ServerFixture.AddUser("device@server.test");
            user.Devices["phone"] = new JObject { ["device_id"] = "phone", ["authorised"] = true };
            Assert.True(ServerFixture.Login("device@server.test").Success);

            MCServerResult mcsrNew = MCServer.Instance.UserAuthentication();
            MCServerResult mcsrPending = MCServer.Instance.UserNewDevice();
            MCServerResult mcsrMail = MCServer.Instance.UserResendAuth("device@server.test");
            MCServerResult mcsrAuthorised = MCServer.Instance.UserAuthentication();

            Assert.Equal(MCApiState.NEW_DEVICE, mcsrNew.code);
            Assert.False(mcsrNew.isSucceed);
            Assert.Equal("1", mcsrPending.result);
            Assert.True(mcsrMail.isSucceed);
            Assert.True(mcsrAuthorised.isSucceed);
        }

        [Fact]
        public void ABoundMailIsAddedListedAndDeleted()
        {
            ServerFixture.AddUser("owner@server.test");
            Assert.True(ServerFixture.Login("owner@server.test").Success);

            MCServerResult<bool> mcsrAdd = MCServer.Instance.UserAddMail("second@server.test", "pw", false);
            List<string> listBound = MCServer.Instance.UserEmail().obj.Select(m => m.Mail).ToList();
            MCServerResult<bool> mcsrDelete = MCServer.Instance.UserDeleteMail("second@server.test");
            List<string> listAfter = MCServer.Instance.UserEmail().obj.Select(m => m.Mail).ToList();

            Assert.True(mcsrAdd.isSucceed && mcsrAdd.obj);
            Assert.Equal(new[] { "owner@server.test", "second@server.test" }, listBound);
            Assert.True(mcsrDelete.isSucceed);
            Assert.Equal(new[] { "owner@server.test" }, listAfter);
        }

        [Fact]
        public void MailSettingsSetAreReadBack()
        {
            ServerFixture.AddUser("settings@server.test");
            Assert.True(ServerFixture.Login("settings@server.test").Success);
            MCMail mcmMail = new MCMail("settings@server.test");
            mcmMail.Pop3Server = "pop.server.test";
            mcmMail.Smtp.Server = "smtp.server.test";

            MCServerResult mcsrSet = MCServer.Instance.MailSetInfo(mcmMail);
            MCServerResult<MCMail> mcsrGet = MCServer.Instance.MailGetInfo("settings@server.test");

            Assert.True(mcsrSet.isSucceed);
            Assert.Equal("settings@server.test", mcsrGet.obj.Mail);
            Assert.Equal("pop.server.test", mcsrGet.obj.Pop3Server);
            Assert.Equal("smtp.server.test", mcsrGet.obj.Smtp.Server);
        }

        [Fact]
        public void TheServerTimeIsReadAndAReportIsRecorded()
        {
            long lngNow = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            MCServerResult<long> mcsrTime = MCServer.Instance.AppSystemTime();
            Assert.True(MCServer.Instance.AppReport("report@server.test", false, "no network"));

            Assert.True(mcsrTime.isSucceed);
            Assert.InRange(mcsrTime.obj, lngNow - 5, lngNow + 5);
            JObject joReport = ServerFixture.State.Reports.Last(r => (string)r["mail"] == "report@server.test");
            Assert.Equal("0", (string)joReport["state"]);
            Assert.Equal("no network", (string)joReport["reason"]);
            Assert.Equal(Tools.MCConstant.Instance._CurrentVersionNumber, (string)joReport["version_code"]);
        }

        [Fact]
        public void AFailedCallHandsTheServerErrorToTheCaller()
        {
            ServerFixture.AddUser("failed@server.test");
            Assert.True(ServerFixture.Login("failed@server.test").Success);

            MCServerResult<bool> mcsrResult = MCServer.Instance.UserDeleteMail("notbound@server.test");

            Assert.False(mcsrResult.isSucceed);
            Assert.Equal(MCApiState.NOT_FOUND, mcsrResult.code);
            Assert.Contains("notbound@server.test", mcsrResult.msg);
        }

        [Fact]
        public void NoAnswerFromTheServerEndsInAnErrorNotAnException()
        {
            ServerFixture.Server.Stop();
            MCServerResult<JObject> mcsrChecked;
            MCServerResult mcsrDirect;
            MCServerResult mcsrVerify;
            MCServerResult<JObject> mcsrAsync;
            try
            {
                mcsrChecked = MCServer.Instance.AppUpdate();
                mcsrDirect = MCServer.Instance.UserAuthentication();
                mcsrVerify = MCServer.Instance.AsyncUserVerifyOffice("no-answer@server.test", "secret", false);
                mcsrAsync = MCServer.Instance.CheckAsyncResult("none", 1);
            }
            finally
            {
                ServerFixture.Server.Start(ServerFixture.Server.Port);
            }

            Assert.False(mcsrChecked.isSucceed);
            Assert.Equal(-1, mcsrChecked.code);
            Assert.Null(mcsrChecked.obj);
            Assert.False(mcsrDirect.isSucceed);
            Assert.Equal(-1, mcsrVerify.code);
            Assert.Equal(-1, mcsrAsync.code);
        }
    }
}
