using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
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

        /// <summary>
        /// A file in a new temporary folder
        /// </summary>
        public static string TempFile(string name, byte[] content)
        {
            string path = Path.Combine(Path.GetTempPath(), "MailChatTests-" + Guid.NewGuid().ToString("N"), name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, content);
            return path;
        }

        /// <summary>
        /// A mono 16-bit PCM WAV recording of the given length
        /// </summary>
        public static byte[] Wav(int sampleRate, int seconds)
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                int dataLength = sampleRate * 2 * seconds;
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                writer.Write(36 + dataLength);
                writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(sampleRate);
                writer.Write(sampleRate * 2);
                writer.Write((short)2);
                writer.Write((short)16);
                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(dataLength);
                for (int i = 0; i < dataLength / 2; i++)
                    writer.Write((short)(Math.Sin(i / 10.0) * 8000));
                writer.Flush();
                return stream.ToArray();
            }
        }

        public static void Until(Func<bool> condition, int seconds = 60)
        {
            for (DateTime end = DateTime.Now.AddSeconds(seconds); !condition(); Thread.Sleep(200))
            {
                Assert.True(DateTime.Now < end, "timed out");
            }
        }
    }
}
