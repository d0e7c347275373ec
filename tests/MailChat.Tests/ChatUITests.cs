using System;
using System.Drawing;
using System.IO;
using MailChat.Tests.Support;
using MailChatControl;
using MailChatServer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MailChat.Tests
{
    [Collection(ServerFixture.Collection)]
    public class ChatUITests
    {
        private readonly MCApiState.User mA = MessagingPeer.LoginA();

        /// <summary>
        /// U2: the send box's emoji goes as text, a picture as an image message (OSS), any other file as a file message
        /// </summary>
        [Fact]
        public void SendBoxSendsEmojiAsTextPicturesAsImagesAndOtherFilesAsFiles()
        {
            MCOSSManaage.Instance.RefreshOSSClient();
            using (MessagingPeer b = new MessagingPeer("b-send@chatui.test"))
            using (Bitmap bitmap = new Bitmap(40, 30))
            {
                MCChat chat = MCChatsMgr.Instance.GetChat(b.User.Mail);
                string picture = NetDiskSupport.TempFile("图-" + Guid.NewGuid().ToString("N") + ".png", new byte[0]);
                bitmap.Save(picture, System.Drawing.Imaging.ImageFormat.Png);
                string file = NetDiskSupport.TempFile("文件-" + Guid.NewGuid().ToString("N") + ".txt", new byte[] { 1, 2, 3 });

                chat.SendEmoji("[aini]");
                Assert.Equal("[aini]", Assert.IsType<MCMessageText>(MCMessageHandle.AnalysisMessage(JObject.Parse(b.Next()), -1)).Text);
                chat.SendFile(picture);
                Assert.IsType<MCMessageImage>(MCMessageHandle.AnalysisMessage(JObject.Parse(b.Next()), -1));
                chat.SendFile(file);
                Assert.Equal(Path.GetFileName(file), Assert.IsType<MCMessageFile>(MCMessageHandle.AnalysisMessage(JObject.Parse(b.Next()), -1)).File.Name);
            }
        }
    }
}
