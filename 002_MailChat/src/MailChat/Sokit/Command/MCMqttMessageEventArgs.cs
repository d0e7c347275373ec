/*
 * Wraps a single MCMqttMessage so it can be passed as the argument to message events and commands.
 */
using System;

namespace MailChatControl
{
    public class MCMqttMessageEventArgs : EventArgs
    {
        private MCMqttMessage mMessage;
        public MCMqttMessage Message
        {
            get { return this.mMessage; }
            set { this.mMessage = value; }
        }

        public MCMqttMessageEventArgs(MCMqttMessage mmrMessage)
        {
            this.Message = mmrMessage;
        }
    }
}
