using System;
using System.Security.Cryptography;
using System.Threading;
using MailChatServer;
using Xunit;

namespace MailChat.Tests.Support
{
    /// <summary>
    /// Net-disk and file tests: content put on the server replacement's net disk, and waiting for what the program does
    /// in the background (the sync folder's watcher reports a change 10 s after it)
    /// </summary>
    public static class NetDiskSupport
    {
        public static void PutFile(string path, byte[] content)
        {
            string md5;
            using (MD5 hash = MD5.Create())
                md5 = BitConverter.ToString(hash.ComputeHash(content)).Replace("-", "").ToLowerInvariant();
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            ServerFixture.State.Contents[md5] = content;
            ServerFixture.State.NetDisk[path] = new MCApiState.Entry { Path = path, Md5 = md5, Size = content.Length, CreateTime = now, ModifyTime = now };
            for (int i = path.LastIndexOf('/'); i > 0; i = path.LastIndexOf('/', i - 1))
                ServerFixture.State.NetDisk[path.Substring(0, i)] = new MCApiState.Entry { Path = path.Substring(0, i), IsDir = true, CreateTime = now, ModifyTime = now };
        }

        public static void Until(Func<bool> condition, int seconds = 30)
        {
            for (DateTime end = DateTime.Now.AddSeconds(seconds); !condition(); Thread.Sleep(200))
            {
                Assert.True(DateTime.Now < end, "timed out");
            }
        }
    }
}
