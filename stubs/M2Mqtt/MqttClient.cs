// Replacement of M2Mqtt's MqttClient: the members MCMqttManage calls, an MQTT 3.1.1 client over TCP (TLS when secure).
// Connect (CONNECT, waits for CONNACK), Subscribe (waits for SUBACK), Publish (QoS 0 and 1), PUBLISH packets from the
// broker as MqttMsgPublishReceived on a thread of their own (QoS 1 acknowledged), PINGREQ twice per keep-alive period,
// ConnectionClosed when the broker or the network ends the connection.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using uPLibrary.Networking.M2Mqtt.Messages;

namespace uPLibrary.Networking.M2Mqtt
{
    public class MqttClient
    {
        private const int CONNECT = 1, CONNACK = 2, PUBLISH = 3, PUBACK = 4, SUBSCRIBE = 8, SUBACK = 9, PINGREQ = 12, DISCONNECT = 14;
        private const int TIMEOUT = 10000;

        private readonly string mHost;
        private readonly int mPort;
        private readonly bool mSecure;
        private readonly X509Certificate mClientCert;
        private readonly RemoteCertificateValidationCallback mValidation;
        private readonly LocalCertificateSelectionCallback mSelection;
        private readonly object mWriteLock = new object();
        private readonly object mSubscribeLock = new object();
        private readonly AutoResetEvent mConnackReceived = new AutoResetEvent(false);
        private readonly AutoResetEvent mSubackReceived = new AutoResetEvent(false);
        private TcpClient mTcp;
        private Stream mStream;
        private Timer mPing;
        private BlockingCollection<MqttMsgPublishEventArgs> mReceived;
        private int mPacketId;
        private int mConnack;
        private bool mClosing;

        public bool IsConnected { get; private set; }
        public string ClientId { get; private set; }

        public event EventHandler<MqttMsgPublishEventArgs> MqttMsgPublishReceived;
        public event EventHandler ConnectionClosed;

        public MqttClient(string brokerHostName, int brokerPort, bool secure, X509Certificate caCert, X509Certificate clientCert,
            MqttSslProtocols sslProtocol, RemoteCertificateValidationCallback userCertificateValidationCallback,
            LocalCertificateSelectionCallback userCertificateSelectionCallback)
        {
            mHost = brokerHostName;
            mPort = brokerPort;
            mSecure = secure;
            mClientCert = clientCert;
            mValidation = userCertificateValidationCallback;
            mSelection = userCertificateSelectionCallback;
        }

        /// <summary>
        /// Connects and returns the broker's CONNACK return code (0: accepted)
        /// </summary>
        public byte Connect(string clientId, string username, string password, bool willRetain, byte willQosLevel, bool willFlag,
            string willTopic, string willMessage, bool cleanSession, ushort keepAlivePeriod)
        {
            mClosing = false;
            mTcp = new TcpClient();
            mTcp.Connect(mHost, mPort);
            mStream = mTcp.GetStream();
            if (mSecure)
            {
                SslStream ssl = new SslStream(mStream, false, mValidation, mSelection);
                ssl.AuthenticateAsClient(mHost, mClientCert == null ? null : new X509CertificateCollection { mClientCert }, SslProtocols.None, false);
                mStream = ssl;
            }
            mReceived = new BlockingCollection<MqttMsgPublishEventArgs>();
            new Thread(Receive) { IsBackground = true, Name = "MqttClient.Receive" }.Start(mStream);
            new Thread(Dispatch) { IsBackground = true, Name = "MqttClient.Dispatch" }.Start(mReceived);

            MemoryStream body = new MemoryStream();
            WriteString(body, "MQTT");
            body.WriteByte(4);
            int flags = (username != null ? 0x80 : 0) | (password != null ? 0x40 : 0) | (cleanSession ? 0x02 : 0);
            if (willFlag)
            {
                flags |= 0x04 | (willQosLevel << 3) | (willRetain ? 0x20 : 0);
            }
            body.WriteByte((byte)flags);
            body.WriteByte((byte)(keepAlivePeriod >> 8));
            body.WriteByte((byte)keepAlivePeriod);
            WriteString(body, clientId);
            if (willFlag)
            {
                WriteString(body, willTopic);
                WriteString(body, willMessage);
            }
            if (username != null)
            {
                WriteString(body, username);
            }
            if (password != null)
            {
                WriteString(body, password);
            }
            Send(CONNECT << 4, body);
            if (!mConnackReceived.WaitOne(TIMEOUT))
            {
                Close();
                throw new IOException("no CONNACK from " + mHost + ":" + mPort);
            }
            if (mConnack != 0)
            {
                Close();
                return (byte)mConnack;
            }
            ClientId = clientId;
            IsConnected = true;
            if (keepAlivePeriod > 0)
            {
                mPing = new Timer(state => Ping(), null, keepAlivePeriod * 500, keepAlivePeriod * 500);
            }
            return 0;
        }

        public ushort Subscribe(string[] topics, byte[] qosLevels)
        {
            lock (mSubscribeLock)
            {
                ushort id = NextId();
                MemoryStream body = new MemoryStream();
                body.WriteByte((byte)(id >> 8));
                body.WriteByte((byte)id);
                for (int i = 0; i < topics.Length; i++)
                {
                    WriteString(body, topics[i]);
                    body.WriteByte(qosLevels[i]);
                }
                mSubackReceived.Reset();
                Send(SUBSCRIBE << 4 | 0x02, body);
                mSubackReceived.WaitOne(TIMEOUT);
                return id;
            }
        }

        public ushort Publish(string topic, byte[] message, byte qosLevel, bool retain)
        {
            ushort id = qosLevel > 0 ? NextId() : (ushort)0;
            MemoryStream body = new MemoryStream();
            WriteString(body, topic);
            if (qosLevel > 0)
            {
                body.WriteByte((byte)(id >> 8));
                body.WriteByte((byte)id);
            }
            body.Write(message, 0, message.Length);
            Send(PUBLISH << 4 | qosLevel << 1 | (retain ? 1 : 0), body);
            return id;
        }

        public void Disconnect()
        {
            mClosing = true;
            try
            {
                Send(DISCONNECT << 4, new MemoryStream());
            }
            catch (IOException)
            {
            }
            Close();
        }

        private ushort NextId()
        {
            return (ushort)(Interlocked.Increment(ref mPacketId) % 65535 + 1);
        }

        private void Ping()
        {
            try
            {
                Send(PINGREQ << 4, new MemoryStream());
            }
            catch (IOException)
            {
            }
        }

        private static void WriteString(MemoryStream body, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? "");
            body.WriteByte((byte)(bytes.Length >> 8));
            body.WriteByte((byte)bytes.Length);
            body.Write(bytes, 0, bytes.Length);
        }

        private void Send(int header, MemoryStream body)
        {
            MemoryStream packet = new MemoryStream();
            packet.WriteByte((byte)header);
            int length = (int)body.Length;
            do
            {
                int digit = length % 128;
                length /= 128;
                packet.WriteByte((byte)(length > 0 ? digit | 0x80 : digit));
            }
            while (length > 0);
            body.WriteTo(packet);
            lock (mWriteLock)
            {
                if (mStream == null)
                {
                    throw new IOException("not connected");
                }
                packet.WriteTo(mStream);
                mStream.Flush();
            }
        }

        private void Receive(object state)
        {
            Stream stream = (Stream)state;
            try
            {
                int header;
                while ((header = stream.ReadByte()) >= 0)
                {
                    int length = 0, shift = 0, digit;
                    do
                    {
                        digit = stream.ReadByte();
                        if (digit < 0)
                        {
                            throw new EndOfStreamException();
                        }
                        length |= (digit & 0x7F) << shift;
                        shift += 7;
                    }
                    while ((digit & 0x80) != 0);
                    byte[] body = new byte[length];
                    for (int read = 0, n; read < length; read += n)
                    {
                        n = stream.Read(body, read, length - read);
                        if (n <= 0)
                        {
                            throw new EndOfStreamException();
                        }
                    }
                    switch (header >> 4)
                    {
                        case CONNACK:
                            mConnack = body[1];
                            mConnackReceived.Set();
                            break;
                        case SUBACK:
                            mSubackReceived.Set();
                            break;
                        case PUBLISH:
                            Received(header, body);
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
            if (stream != mStream)
            {
                return;
            }
            bool blnWasConnected = IsConnected && !mClosing;
            Close();
            if (blnWasConnected)
            {
                ConnectionClosed?.Invoke(this, EventArgs.Empty);
            }
        }

        private void Received(int header, byte[] body)
        {
            int qos = (header >> 1) & 0x03;
            int topicLength = (body[0] << 8) | body[1];
            string topic = Encoding.UTF8.GetString(body, 2, topicLength);
            int start = 2 + topicLength;
            if (qos > 0)
            {
                Send(PUBACK << 4, new MemoryStream(new[] { body[start], body[start + 1] }));
                start += 2;
            }
            byte[] message = new byte[body.Length - start];
            Array.Copy(body, start, message, 0, message.Length);
            mReceived.Add(new MqttMsgPublishEventArgs(topic, message, (byte)qos, (header & 0x01) != 0));
        }

        /// <summary>
        /// Raises MqttMsgPublishReceived in the order the messages came, away from the receiving thread (a handler may
        /// subscribe or publish); a handler's exception does not stop the others
        /// </summary>
        private void Dispatch(object state)
        {
            foreach (MqttMsgPublishEventArgs e in ((BlockingCollection<MqttMsgPublishEventArgs>)state).GetConsumingEnumerable())
            {
                try
                {
                    MqttMsgPublishReceived?.Invoke(this, e);
                }
                catch (Exception)
                {
                }
            }
        }

        private void Close()
        {
            IsConnected = false;
            mPing?.Dispose();
            mPing = null;
            lock (mWriteLock)
            {
                mStream?.Dispose();
                mStream = null;
            }
            mTcp?.Close();
            mTcp = null;
            mReceived?.CompleteAdding();
        }
    }
}
