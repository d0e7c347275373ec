using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace MailChat.Tests.Support
{
    /// <summary>
    /// A private mosquitto MQTT broker on 127.0.0.1 and a free port, its config in a temporary folder; Dispose stops it.
    /// </summary>
    public sealed class MqttBroker : IDisposable
    {
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "MqttBroker-" + Guid.NewGuid().ToString("N"));
        private readonly Process mProcess;

        public int Port { get; }

        public string Address => "tcp://127.0.0.1:" + Port;

        public MqttBroker()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Directory.CreateDirectory(mDir);
            string config = Path.Combine(mDir, "mosquitto.conf");
            File.WriteAllText(config, "listener " + Port + " 127.0.0.1\nallow_anonymous true\npersistence false\nlog_dest none\n");
            string broker = File.Exists("/usr/sbin/mosquitto") ? "/usr/sbin/mosquitto" : "mosquitto";
            mProcess = Process.Start(new ProcessStartInfo(broker, "-c " + config) { UseShellExecute = false });
            for (int i = 0; ; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", Port))
                        return;
                }
                catch (SocketException) when (i < 100)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            if (!mProcess.HasExited)
                mProcess.Kill();
            mProcess.WaitForExit();
            Directory.Delete(mDir, true);
        }
    }
}
