/*
 * Lazily creates one shared instance and refreshes the local OSS file list. CheckOSS first clears
 * CDNDownload. It stops if the network is disconnected or the connection query returns no JSON.
 * Otherwise it initialises an OSSFileSwap, and when that succeeds it loads any cached file list,
 * refreshes the client from MCMailApp.OSSClient, and saves the list only when RefreshOssFileList
 * returns true.
 */
using Newtonsoft.Json.Linq;
using MailChatResource;
using Tools;

namespace MailChatControl
{
    public class MCOSSManaage
    {

        private static MCOSSManaage mInstance;
        public static MCOSSManaage Instance
        {
            get
            {
                // The lock makes the null check and the creation one step, so concurrent first
                // callers share a single instance.
                lock (mInstanceLockObject)
                {
                    if (mInstance == null)
                    {
                        mInstance = new MCOSSManaage();
                    }
                }
                return mInstance;
            }
        }
        private static object mInstanceLockObject = new object();

        private bool mCDNDownload;

        public MCOSSManaage()
            : base()
        {
        }
        public bool CDNDownload { get => mCDNDownload; set => mCDNDownload = value; }

        public void RefreshOSSClient()
        {
            this.CheckOSS();
        }

        public void CheckOSS()
        {
            this.mCDNDownload = false;

			if (MCMailApp.Config.NetworkType == NetworkType.Disconnect)
				return;

			JObject jo = (JObject)Tools.JsonHelper.JsonDeserialize(Tools.MyWebRequest.GetResult(MCMailApp.Command.ConfigInfo.SRV_OSS + "connection"));

			if (jo == null)
			{
				return;
			}

			OSSFileSwap sfSwap = new OSSFileSwap();
			if (sfSwap.Init())
			{
				OSSFileList mFile = new OSSFileList();
				if (mFile.IsExists())
					mFile.ReadFromFile();
				sfSwap.RefreshClient(MCMailApp.OSSClient);
				if (mFile.RefreshOssFileList(sfSwap, MCMailApp.Config.ConfigPath))
				{
					mFile.SaveToFile();
				}
			}
        }
    }
}
