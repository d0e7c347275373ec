using System;
using MailChat.Tests.Support;
using MailChatControl;
using Xunit;

namespace MailChat.Tests
{
    [Collection(ServerFixture.Collection)]
    public class MiscTests
    {
        [Fact]
        public void AnUpdateIsOfferedToAnOlderVersionOnly()
        {
            ServerFixture.State.AppVersion = Tools.MCConstant.Instance._CurrentVersionNumber;
            bool blnCurrent = MCUpdate.Instance.CheckUpdate();
            ServerFixture.State.AppVersion = "99.0.0.0";
            ServerFixture.State.UpdateUrl = "http://127.0.0.1/MailChat-99.exe";
            bool blnOlder = MCUpdate.Instance.CheckUpdate();

            Assert.False(blnCurrent);
            Assert.True(blnOlder);
            Assert.True(MCUpdate.Instance.Succeed);
            Assert.Equal(new Version(99, 0, 0, 0), MCUpdate.Instance.Version);
            Assert.Equal("http://127.0.0.1/MailChat-99.exe", MCUpdate.Instance.Url);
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
