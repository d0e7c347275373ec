using MailChatControl;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MailChat.Tests
{
    public class MessagingTests
    {
        [Fact]
        public void MessageTextIsWrappedUnderItsTypeName()
        {
            JObject jo = JObject.Parse(MCMessageTypeHandle.MCMessageToString(MCMessageType.ChatText, "你好"));

            Assert.Equal("你好", (string)jo["ChatText"]);
        }
    }
}
