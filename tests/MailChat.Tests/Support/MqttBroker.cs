using System;
using System.Diagnostics;
using System.IO;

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
            Port = LocalPorts.Free();
            Directory.CreateDirectory(mDir);
            string config = Path.Combine(mDir, "mosquitto.conf");
            File.WriteAllText(config, "listener " + Port + " 127.0.0.1\nallow_anonymous true\npersistence false\nlog_dest none\n");
            string broker = File.Exists("/usr/sbin/mosquitto") ? "/usr/sbin/mosquitto" : "mosquitto";
            mProcess = Process.Start(new ProcessStartInfo(broker, "-c " + config) { UseShellExecute = false });
            LocalPorts.WaitOpen(Port);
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
