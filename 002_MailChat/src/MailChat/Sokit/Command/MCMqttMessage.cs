/*
 * Holds one MQTT message: its topic, id, timestamp and flags, its payload as raw bytes, a string
 * and a JSON object, and a delivery state and an error text. Every assignment to State raises
 * StateChanged, even one that repeats the current value. A static registry keyed by id lets
 * RemoveId, HasMessage and RefreshShowTime reach messages across instances, and Dispose drops the
 * message's own entry. Subclasses override the two RefreshJsonMessage hooks, which do nothing
 * here.
 */
using System;
using Newtonsoft.Json.Linq;
using Tools;
using MailChat;
using System.Collections.Generic;

namespace MailChatControl
{
    public class MCMqttMessage : NotifyPropertyClass
    {
        private bool mTestTag2020 = true;
        private string mTopic;
        private MCMqttMessageType mType = MCMqttMessageType.None;
        private string mId;
        private long mTime;
        private bool mAuto;
        private bool mNotify;
        private byte[] mMessage;
        private string mStringMessage;
        protected JObject mJsonMessage;
        protected MCMqttMessageState mState;
        private string mError;
        private ushort mMCMqttId;
        /// <summary>
        /// Shared by every instance; keys are message ids, and an entry stays until RemoveId
        /// removes it, directly or through Dispose.
        /// </summary>
        protected static SafeDictionary<string, MCMqttMessage> mAllMessage = new SafeDictionary<string, MCMqttMessage>();

        public bool TestTag2020
        {
            get { return this.mTestTag2020; }
            set { this.mTestTag2020 = value; }
        }

        public string Topic
        {
            get { return this.mTopic; }
            set { this.mTopic = value; }
        }

        public MCMqttMessageType Type
        {
            get { return this.mType; }
            set { this.mType = value; }
        }

        public string Id
        {
            get { return this.mId; }
            set { this.mId = value; }
        }

        public long Time
        {
            get { return this.mTime; }
            set { this.mTime = value; }
        }

        public bool Auto
        {
            get { return this.mAuto; }
            set { this.mAuto = value; }
        }

        public bool Notify
        {
            get { return this.mNotify; }
            set { this.mNotify = value; }
        }

        public byte[] Message
        {
            get { return this.mMessage; }
            set { this.mMessage = value; }
        }

        public string StringMessage
        {
            get { return this.mStringMessage; }
            set { this.mStringMessage = value; }
        }

        public JObject JsonMessage
        {
            get { return this.mJsonMessage; }
            set { this.mJsonMessage = value; }
        }

        public MCMqttMessageState State
        {
            get { return this.mState; }
            // Raises StateChanged after storing the value, with no check for an equal value.
            set { this.mState = value; this.OnStateChanged(); }
        }

        public string Error
        {
            get { return this.mError; }
            set { this.mError = value; }
        }

        public ushort MCMqttId
        {
            get { return this.mMCMqttId; }
            set { this.mMCMqttId = value; }
        }

        public MCMqttMessage()
        {
            this.Type = MCMqttMessageType.None;
            this.State = MCMqttMessageState.None;
            // Stamped at creation from the local clock via ToMicroSecond; the copy constructor
            // then replaces it with the source's time.
            this.Time = DateTime.Now.ToMicroSecond();
        }

        /// <summary>
        /// Runs the default constructor first, so a null source leaves a fresh message with type
        /// None, state None and the current time. The byte array and the JObject are reference
        /// types, so the copy shares them with the source rather than cloning them.
        /// </summary>
        public MCMqttMessage(MCMqttMessage msg)
            : this()
        {
            if (msg == null)
            {
                return;
            }
            this.Topic = msg.Topic;
            this.Type = msg.Type;
            this.Id = msg.Id;
            this.Time = msg.Time;
            this.State = msg.State;
            this.Auto = msg.Auto;
            this.Notify = msg.Notify;
            this.Error = msg.Error;
            this.Message = msg.Message;
            this.StringMessage = msg.StringMessage;
            this.JsonMessage = msg.JsonMessage;
        }

        public event EventHandler StateChanged;
        public void OnStateChanged()
        {
            if (this.StateChanged != null)
            {
                this.StateChanged(this, new EventArgs());
            }
        }

        private void SetId()
        {
            // Only Subscribe messages get an id here: a 32-hex-digit Guid without dashes,
            // registered in mAllMessage so HasMessage can find it.
            if (this.Type == MCMqttMessageType.Subscribe)
            {
                this.Id = Guid.NewGuid().ToString("N");
                mAllMessage.AddOrUpdate(this.Id, this);
            }
        }

        public static void RemoveId(string strId)
        {
            if (!string.IsNullOrEmpty(strId))
            {
                mAllMessage.Remove(strId);
            }
        }

        public static bool HasMessage(string strId)
        {
            if (string.IsNullOrEmpty(strId))
            {
                return false;
            }
            return mAllMessage.ContainsKey(strId);
        }

        public static void RefreshShowTime()
        {
            // Enumerates the registry under its Lock, and refreshes only the entries that are
            // MCMessage instances.
            lock (mAllMessage.Lock)
            {
                foreach (var item in mAllMessage.Values)
                {
                    MCMessage mcmMessage = item as MCMessage;
                    if (mcmMessage != null)
                    {
                        mcmMessage.RefreshShowTime();
                    }
                }
            }
        }

        public virtual void RefreshJsonMessage()
        {
        }
        public virtual void RefreshJsonMessage(JObject joChild)
        {
        }
        protected override void Dispose(bool disposing)
        {
            // A second Dispose call returns here, so the registry removal and the handler clearing
            // run only once.
            if (this.IsDisposed)
            {
                return;
            }

            // Unregisters by id, which does nothing when the id is null or empty, and drops all
            // StateChanged handlers so this message no longer holds references to its listeners.
            RemoveId(this.Id);
            this.StateChanged = null;

            base.Dispose(disposing);
        }
    }
}
