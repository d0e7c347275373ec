using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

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
            Port = LocalPorts.Free();
            mProcess = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m aiosmtpd -n -l 127.0.0.1:" + Port + " -c aiosmtpd.handlers.Mailbox " + mDir) { UseShellExecute = false });
            LocalPorts.WaitOpen(Port);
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
