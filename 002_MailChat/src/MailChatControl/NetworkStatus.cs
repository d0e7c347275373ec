using System;
using System.Net.NetworkInformation;

namespace MailChatControl
{
    /// <summary>
    /// 网络是否可用，变化时通知
    /// </summary>
    public static class NetworkStatus
    {
        public static event EventHandler<NetworkStatusChangedArgs> AvailabilityChanged;

        private static bool mAvailability = NetworkInterface.GetIsNetworkAvailable();
        public static bool Availability
        {
            get { return mAvailability; }
        }

        static NetworkStatus()
        {
            NetworkChange.NetworkAvailabilityChanged += delegate (object sender, NetworkAvailabilityEventArgs e)
            {
                mAvailability = e.IsAvailable;
                AvailabilityChanged?.Invoke(null, new NetworkStatusChangedArgs(e.IsAvailable));
            };
        }
    }

    public class NetworkStatusChangedArgs : EventArgs
    {
        public NetworkStatusChangedArgs(bool blnIsAvailable)
        {
            IsAvailable = blnIsAvailable;
        }

        public bool IsAvailable { get; private set; }
    }
}
