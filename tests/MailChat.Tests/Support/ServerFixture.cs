using System;
using System.IO;
using System.Threading;
using MailChatControl;
using MailChatServer;
using MailTalk.Login;
using Xunit;

namespace MailChat.Tests.Support
{
    /// <summary>
    /// The MailChat API replacement (stubs/MailChatServer) shared by every test that goes through MCServer: started once,
    /// in-process on 127.0.0.1, before MCServer is first used, with its push side on a private mosquitto broker, Server.txt
    /// beside the test assembly pointing MCServer and the MQTT connection at them and the user data folder (AppConfig.UserProfile: settings, SQLite files) in a new temporary folder,
    /// with the OSS setting (MailChatConst.OSS_ENDPOINT) at the folder "oss" in it.
    /// A test class joins with [Collection(ServerFixture.Collection)]; the collection also runs those classes one after
    /// another, as the logged-in uid (MCDataSave) is one for the process.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        public const string Collection = "MailChat server";
        private static readonly Lazy<MCApiServer> mServer = new Lazy<MCApiServer>(Start);
        private static MqttBroker mBroker;

        public static string PushAddress => mBroker.Address;

        public static MCApiServer Server => mServer.Value;

        public static MCApiState State => Server.State;

        public ServerFixture()
        {
            _ = Server;
        }

        private static MCApiServer Start()
        {
            AppConfig.UserProfile = Path.Combine(Path.GetTempPath(), "MailChatTests-" + Guid.NewGuid().ToString("N"));
            MailChatConst.OSS_ENDPOINT = Path.Combine(AppConfig.UserProfile, "oss");
            MCApiServer server = new MCApiServer();
            server.State.VerifyDelay = 0;
            server.Start(0);
            mBroker = new MqttBroker();
            server.StartPush("127.0.0.1", mBroker.Port);
            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "Server.txt", server.BaseUrl + "[split]" + PushAddress + Environment.NewLine);
            return server;
        }

        /// <summary>
        /// A user of the server whose password is compared as the client sends it (DES-encrypted)
        /// </summary>
        public static MCApiState.User AddUser(string strMail, string strPassword = "secret")
        {
            return State.AddUser(strMail, Security.DESEncrypt(strPassword));
        }

        /// <summary>
        /// Logs in through LoginOAInstance, as the login window does, and waits for its end; on success MCServer's calls
        /// go out as that user
        /// </summary>
        public static LoginOAInstance Login(string strMail, string strPassword = "secret")
        {
            LoginOAInstance inst = new LoginOAInstance { UserName = strMail, Password = strPassword };
            using (ManualResetEvent mreEnd = new ManualResetEvent(false))
            {
                inst.LgoinEnd += (sender, e) => mreEnd.Set();
                inst.Login();
                Assert.True(mreEnd.WaitOne(30000), "login did not end");
            }
            return inst;
        }

        public void Dispose()
        {
            Server.Stop();
            mBroker.Dispose();
        }
    }

    [CollectionDefinition(ServerFixture.Collection)]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
