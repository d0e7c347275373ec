using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace MailChat.Tests.Support
{
    /// <summary>
    /// A private dovecot IMAP server on 127.0.0.1 (config from stubs/dovecot, one passwd-file user, maildir in a
    /// temporary folder); Deliver puts a message into the user's maildir.
    /// </summary>
    public sealed class MailDovecot : IDisposable
    {
        public const string Mail = "user@mail.example";
        public const string Password = "secret";

        private readonly string mDir = Path.Combine(Path.GetTempPath(), "MailDovecot-" + Guid.NewGuid().ToString("N"));
        private readonly bool mRoot = Environment.UserName == "root";
        private int mDelivered;

        public int Port { get; }

        public MailDovecot()
        {
            Port = LocalPorts.Free();
            foreach (string folder in new[] { "cur", "new", "tmp" })
                Directory.CreateDirectory(Path.Combine(mDir, "mail", Mail, folder));
            File.WriteAllText(Path.Combine(mDir, "passwd"), Mail + ":{PLAIN}" + Password + "\n");
            string config = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dovecot", "dovecot.conf"))
                .Replace("{DIR}", mDir).Replace("{PORT}", Port.ToString())
                .Replace("{INTERNAL}", mRoot ? "dovecot" : Environment.UserName).Replace("{LOGIN}", mRoot ? "dovenull" : Environment.UserName)
                .Replace("{MAILUSER}", mRoot ? "dovecot" : Environment.UserName);
            File.WriteAllText(Path.Combine(mDir, "dovecot.conf"), config);
            Own();
            Run("/usr/sbin/dovecot", "-c " + Path.Combine(mDir, "dovecot.conf"));
            LocalPorts.WaitOpen(Port);
        }

        /// <summary>
        /// Puts an unread message into INBOX
        /// </summary>
        public void Deliver(string from, string subject, string body)
        {
            string name = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ".M" + Interlocked.Increment(ref mDelivered) + "P" + Process.GetCurrentProcess().Id + ".mailchat";
            File.WriteAllText(Path.Combine(mDir, "mail", Mail, "tmp", name), "From: " + from + "\r\nTo: " + Mail + "\r\nSubject: " + subject
                + "\r\nDate: " + DateTime.UtcNow.ToString("r") + "\r\nMessage-ID: <" + name + "@mail.example>\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n" + body + "\r\n");
            File.Move(Path.Combine(mDir, "mail", Mail, "tmp", name), Path.Combine(mDir, "mail", Mail, "new", name));
            Own();
        }

        /// <summary>
        /// Started as root, the mail processes run as the dovecot user: the maildir must be theirs
        /// </summary>
        private void Own()
        {
            if (mRoot)
                Run("chown", "-R dovecot:dovecot " + Path.Combine(mDir, "mail"));
        }

        private static void Run(string file, string arguments)
        {
            using (Process process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false }))
                process.WaitForExit();
        }

        public void Dispose()
        {
            Run("/usr/sbin/dovecot", "-c " + Path.Combine(mDir, "dovecot.conf") + " stop");
            for (int i = 0; i < 50 && File.Exists(Path.Combine(mDir, "run", "master.pid")); i++)
                Thread.Sleep(100);
            try
            {
                Directory.Delete(mDir, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
