/*
 * Carries a change in MQTT connection state to event handlers: whether the client is now connected
 * and, with it, a disconnect cause. The constructor sets both values through their properties, and
 * ToString renders them as semicolon-ended key=value pairs.
 */
using System;

namespace MailChatControl
{
    public class MCMqttConnectStateEventArgs : EventArgs
    {
        private bool mIsConnected;
        private MCMqttDisconnectCause mDisconnectCause;

        public bool IsConnected
        {
            get { return this.mIsConnected; }
            set { this.mIsConnected = value; }
        }

        public MCMqttDisconnectCause DisconnectCause
        {
            get { return this.mDisconnectCause; }
            set { this.mDisconnectCause = value; }
        }

        public MCMqttConnectStateEventArgs(bool blnIsConnected, MCMqttDisconnectCause mdcDisconnectCause)
        {
            this.IsConnected = blnIsConnected;
            this.DisconnectCause = mdcDisconnectCause;
        }

        public override string ToString()
        {
            // The bool and the enum use their default ToString, so the cause appears by its enum
            // name.
            return "IsConnected=" + this.IsConnected + ";DisconnectCause=" + this.DisconnectCause + ";";
        }
    }
}
