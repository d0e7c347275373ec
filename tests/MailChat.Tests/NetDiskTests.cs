using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using MailChat.Tests.Support;
using MailChatControl;
using MailChatServer;
using Newtonsoft.Json.Linq;
using SydaRix;
using Xunit;

namespace MailChat.Tests
{
    [Collection(ServerFixture.Collection)]
    public class NetDiskTests
    {
        private readonly MCApiState.User mA = MessagingPeer.LoginA();

        [Fact]
        public void NetDiskPathsAreCreatedListedRenamedAndDeleted()
        {
            MCServer server = MCServer.Instance;

            Assert.True(server.CreateNetDiskPath(mA.Mail, "/N1/子文件夹").isSucceed);
            MCNetDiskFile n1 = MCNetDiskManage.Instance.Root.Child.Single(f => f.FullName == "/N1");
            Assert.True(n1.IsDirectory);
            Assert.Equal("子文件夹", n1.Child.Single().Name);
            Assert.True(server.RenameNetDisk(mA.Mail, "/N1", "N1改", true).isSucceed);
            Assert.False(server.CreateNetDiskPath(mA.Mail, "/N1改").isSucceed);
            Assert.Equal("/N1改/子文件夹", MCNetDiskManage.Instance.Root.Child.Single(f => f.Name == "N1改").Child.Single().FullName);
            Assert.True(server.DeleteNetDisk(mA.Mail, "/N1改", true).isSucceed);
            Assert.DoesNotContain(MCNetDiskManage.Instance.Root.Child, f => f.FullName.StartsWith("/N1"));
            Assert.False(server.DeleteNetDisk(mA.Mail, "/N1改", true).isSucceed);
        }

        [Fact]
        public void SyncFolderTakesTheNetDiskFilesAndItsChangesReachTheNetDisk()
        {
            NetDiskSupport.PutFile("/N2/来自网盘.txt", Encoding.UTF8.GetBytes("网盘上的文件"));
            NetDiskController controller = new NetDiskController();
            string local = MCNetDiskSetting.Instance.LocalPath;
            try
            {
                ServerFixture.State.NetDiskEnabled = false;
                Assert.False(controller.Start());
                ServerFixture.State.NetDiskEnabled = true;
                Assert.True(controller.Start());
                Thread.Sleep(3000); // Mono sets up the watcher's subfolder watches in the background
                Assert.Equal("网盘上的文件", File.ReadAllText(Path.Combine(local, "N2", "来自网盘.txt")));

                Directory.CreateDirectory(Path.Combine(local, "N2", "本地夹"));
                File.WriteAllText(Path.Combine(local, "N2", "本地.txt"), "本地的文件");
                string moved = Path.Combine(Path.GetDirectoryName(local), "移入夹-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(moved);
                File.WriteAllText(Path.Combine(moved, "移入.txt"), "移入的文件");
                Directory.Move(moved, Path.Combine(local, "N2", "移入夹"));
                NetDiskSupport.Until(() => ServerFixture.State.NetDisk.ContainsKey("/N2/本地.txt") && ServerFixture.State.NetDisk.ContainsKey("/N2/本地夹") && ServerFixture.State.NetDisk.ContainsKey("/N2/移入夹/移入.txt"));

                Assert.Equal("本地的文件", Encoding.UTF8.GetString(ServerFixture.State.Contents[ServerFixture.State.NetDisk["/N2/本地.txt"].Md5]));
                Assert.True(ServerFixture.State.NetDisk["/N2/本地夹"].IsDir);
                Assert.Equal("移入的文件", Encoding.UTF8.GetString(ServerFixture.State.Contents[ServerFixture.State.NetDisk["/N2/移入夹/移入.txt"].Md5]));
                File.Delete(Path.Combine(local, "N2", "本地.txt"));
                NetDiskSupport.Until(() => !ServerFixture.State.NetDisk.ContainsKey("/N2/本地.txt"));
            }
            finally
            {
                controller.Stop();
            }
        }

        [Fact]
        public void FileSentByAIsDownloadedByTheReceiverByteIdentical()
        {
            using (MessagingPeer b = new MessagingPeer("b-file@netdisk.test"))
            {
                byte[] content = new byte[300 * 1024];
                new Random(9).NextBytes(content);
                string path = NetDiskSupport.TempFile("文件-" + Guid.NewGuid().ToString("N") + ".bin", content);
                MCMessageFile sent = MCMessageFile.CreatePublish(MCChatsMgr.Instance.GetChat(b.User.Mail), path);

                sent.UploadFile();
                JObject message = JObject.Parse(b.Next());
                MCMessageFile received = Assert.IsType<MCMessageFile>(MCMessageHandle.AnalysisMessage(message, -1));

                Assert.Equal(sent.File.Key, received.File.Key);
                Assert.Equal(Path.GetFileName(path), received.File.Name);
                NetDiskSupport.Until(() => received.File.DownloadState != MCFileDownloadState.NULL, 15);
                Assert.Equal(MCFileDownloadState.SUCCESS, received.File.DownloadState);
                Assert.Equal(content, File.ReadAllBytes(received.File.Cache));

                message["id"] = Guid.NewGuid().ToString("N");
                message["file"]["key"] = "no-such-key";
                message["file"]["name"] = "未知-" + Guid.NewGuid().ToString("N") + ".bin";
                MCMessageFile unknown = Assert.IsType<MCMessageFile>(MCMessageHandle.AnalysisMessage(message, -1));
                NetDiskSupport.Until(() => unknown.File.DownloadState != MCFileDownloadState.NULL, 15);
                Assert.Equal(MCFileDownloadState.FAIL, unknown.File.DownloadState);
                Assert.False(File.Exists(unknown.File.Cache));
            }
        }

        [Fact]
        public void ImageAndItsThumbnailRoundTripThroughOss()
        {
            int interval = MCNetDiskSetting.Instance.RemoteCheckInterval;
            MCNetDiskSetting.Instance.RemoteCheckInterval = interval + 1;
            MCOSSManaage.Instance.RefreshOSSClient();
            MCNetDiskSetting.Instance.RemoteCheckInterval = interval; // Hives.json, changed, was just put on OSS
            using (MessagingPeer b = new MessagingPeer("b-image@netdisk.test"))
            using (Bitmap bitmap = new Bitmap(800, 600))
            {
                bitmap.SetPixel(10, 20, Color.Red);
                string path = NetDiskSupport.TempFile("图片-" + Guid.NewGuid().ToString("N") + ".png", new byte[0]);
                bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);

                MCMessageImage.CreatePublish(MCChatsMgr.Instance.GetChat(b.User.Mail), path);
                MCMessageImage received = Assert.IsType<MCMessageImage>(MCMessageHandle.AnalysisMessage(JObject.Parse(b.Next()), -1));

                Assert.Equal(1, received.Image.ProgressPercent);
                Assert.Equal(File.ReadAllBytes(path), File.ReadAllBytes(received.Image.Path));
                Assert.Equal(new Size(800, 600), new Size(received.Image.Width, received.Image.Height));
                NetDiskSupport.Until(() => received.Image.BreviaryDownloadState == MCImageBreviaryDownloadState.SUCCESS, 10);
                Assert.Equal(File.ReadAllBytes(Tools.Image.GetBreviaryImagePath(path)), File.ReadAllBytes(MailChatConst.GetBreviaryXLPath(received.Image.MD5)));
                using (Image thumbnail = Image.FromFile(MailChatConst.GetBreviaryXLPath(received.Image.MD5)))
                    Assert.Equal(new Size(MCUnit.MAX_SCREEN_WIDTH, 300), thumbnail.Size);
                MCImage missing = MCImage.CreateSubscribe(new JObject { ["md5"] = Guid.NewGuid().ToString("N"), ["name"] = "missing.png" });
                missing.DownloadAliyunOSSBreviaryImage();
                File.Copy(path, Tools.Image.GetBreviaryImagePath(missing.Path));
                missing.DownloadBreviaryImage();
                Assert.Equal(MailChatConst.GetImageXLPath(missing.MD5), missing.Path);
                Assert.Equal(Tools.Image.GetBreviaryImagePath(missing.Path), missing.BreviaryPath);
            }
        }

        [Fact]
        public void VoiceRecordingRoundTripsInTheMessage()
        {
            using (MessagingPeer b = new MessagingPeer("b-voice@netdisk.test"))
            {
                byte[] wav = NetDiskSupport.Wav(8000, 3);
                string path = NetDiskSupport.TempFile("语音-" + Guid.NewGuid().ToString("N") + ".wav", wav);
                MCMessageVoice sent = MCMessageVoice.CreatePublish(MCChatsMgr.Instance.GetChat(b.User.Mail), path);

                sent.UploadVoice();
                MCMessageVoice received = Assert.IsType<MCMessageVoice>(MCMessageHandle.AnalysisMessage(JObject.Parse(b.Next()), -1));

                Assert.Equal(wav, received.Voice.GetWAV());
                Assert.Equal(3, received.Voice.SecondCount);
            }
        }
    }
}
