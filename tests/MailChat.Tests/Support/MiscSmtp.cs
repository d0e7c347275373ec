using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace MailChat.Tests.Support
{
    /// <summary>
    /// An SMTP server on 127.0.0.1 (Debian's python3-aiosmtpd) keeping what it receives in a maildir of a temporary folder.
    /// </summary>
    public sealed class MiscSmtp : IDisposable
    {
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "MiscSmtp-" + Guid.NewGuid().ToString("N"));
        private readonly Process mProcess;

        public int Port { get; }

        public MiscSmtp()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            mProcess = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:" + Port + " -c aiosmtpd.handlers.Mailbox " + mDir) { UseShellExecute = false });
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", Port))
                        return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new InvalidOperationException("aiosmtpd did not start");
        }

        /// <summary>
        /// The received messages, as stored (headers added by the server first)
        /// </summary>
        public string[] Received()
        {
            string folder = Path.Combine(mDir, "new");
            return Directory.Exists(folder) ? Directory.GetFiles(folder).Select(File.ReadAllText).ToArray() : new string[0];
        }

        public void Dispose()
        {
            mProcess.Kill();
            mProcess.WaitForExit();
            Directory.Delete(mDir, true);
        }
    }
}
