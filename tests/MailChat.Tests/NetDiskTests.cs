using System;
using System.IO;
using System.Linq;
using System.Text;
using MailChat.Tests.Support;
using MailChatControl;
using MailChatServer;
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
                Assert.True(controller.Start());
                Assert.Equal("网盘上的文件", File.ReadAllText(Path.Combine(local, "N2", "来自网盘.txt")));

                Directory.CreateDirectory(Path.Combine(local, "N2", "本地夹"));
                File.WriteAllText(Path.Combine(local, "N2", "本地.txt"), "本地的文件");
                NetDiskSupport.Until(() => ServerFixture.State.NetDisk.ContainsKey("/N2/本地.txt") && ServerFixture.State.NetDisk.ContainsKey("/N2/本地夹"));

                Assert.Equal("本地的文件", Encoding.UTF8.GetString(ServerFixture.State.Contents[ServerFixture.State.NetDisk["/N2/本地.txt"].Md5]));
                Assert.True(ServerFixture.State.NetDisk["/N2/本地夹"].IsDir);
                File.Delete(Path.Combine(local, "N2", "本地.txt"));
                NetDiskSupport.Until(() => !ServerFixture.State.NetDisk.ContainsKey("/N2/本地.txt"));
            }
            finally
            {
                controller.Stop();
            }
        }
    }
}
