using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace MailChat.Tests.Support
{
    /// <summary>
    /// Ports on 127.0.0.1 for the servers the tests start
    /// </summary>
    public static class LocalPorts
    {
        /// <summary>
        /// A port no one listens on now
        /// </summary>
        public static int Free()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Waits (up to about 10 s) until a server accepts connections on the port
        /// </summary>
        public static void WaitOpen(int port)
        {
            for (int i = 0; ; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                        return;
                }
                catch (SocketException) when (i < 100)
                {
                    Thread.Sleep(100);
                }
            }
        }
    }
}
