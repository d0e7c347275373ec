/*
 * Represents a chat text message whose text lives in mText and is mirrored into the JSON payload
 * under the "[text]" key. CreatePublish builds outgoing messages. CreateSubscribe and
 * CreateDataRow build received or stored ones: they copy a base message and take the text from
 * JSON, falling back to the raw string. Each change made through the Text setter, and each
 * refresh, writes the JSON, raises the CommandChangeMessage command and calls
 * ThreadRefreshDatabase.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Windows;

namespace MailChatControl
{
    public class MCMessageText : MCMessage
    {
        private string mText;
        public string Text
        {
            get
            {
                return this.mText;
            }
            set
            {
                // An equal assignment returns early, so no JSON write, command, property event or
                // chat notification happens.
                if (this.mText == value)
                {
                    return;
                }
                this.mText = value;
                this.RefreshJsonMessage();
                base.OnPropertyChanged("Text");
                // Notifying runs only when the message is flagged Notify and attached to a chat.
                if (base.Notify && this.Chat != null)
                {
                    this.Chat.Notifying();
                }
            }
        }
        public MCMessageText()
        {
            base.Type = MCMqttMessageType.Publish;
            base.MessageType = MCMessageType.ChatText;
        }
        /// <summary>
        /// Sets mText directly, bypassing the Text setter, so construction fires no JSON refresh,
        /// command or notification. Publish messages take the string as it is. Other messages try
        /// to parse it as JSON and read "[text]", passing the raw string as the fallback, and a
        /// string that does not parse is used whole.
        /// </summary>
        private MCMessageText(MCMessage msg)
            : base(msg)
        {
            if (base.Type == MCMqttMessageType.Publish)
            {
                this.mText = base.StringMessage;
                base.MessageType = MCMessageType.ChatText;
            }
            else
            {
                JObject message = MCConvert.JsonToJObject(base.StringMessage);
                if (message != null)
                {
                    this.mText = MCConvert.JsonGetString(message, "[text]", base.StringMessage);
                    base.MessageType = MCMessageType.ChatText;
                }
                else
                {
                    this.mText = base.StringMessage;
                    base.MessageType = MCMessageType.ChatText;
                }
            }
        }
        public static MCMessageText CreatePublish(MCChat mccChat, string strText)
        {
            MCMessageText mcmMessageText = new MCMessageText();
            mcmMessageText.Chat = mccChat;
            mcmMessageText.Text = strText;
            // Notify is set only after Text, so the Text setter's Notifying check runs before this
            // method turns Notify on.
            mcmMessageText.Notify = true;
            return mcmMessageText;
        }
        public static MCMessageText CreatePublish(MCChat mccChat, string strText, Dictionary<string, string> ats)
        {
            MCMessageText mcmMessageText = new MCMessageText();
            mcmMessageText.Chat = mccChat;
            mcmMessageText.Text = strText;
            mcmMessageText.At = ats;
            mcmMessageText.Notify = true;
            return mcmMessageText;
        }
        public static MCMessageText CreateSubscribe(MCMessage msg, JObject joP)
        {
            MCMessageText mcmMessageText = new MCMessageText(msg);
            // Only messages in Subscribe state take their text from joP, and with joP null they
            // use the raw string; messages in other states keep the text set by the constructor.
            if (mcmMessageText.mState == MCMqttMessageState.Subscribe)
            {
                if (joP != null)
                {
                    mcmMessageText.mText = MCConvert.JsonGetString(joP, "[text]", mcmMessageText.StringMessage);
                }
                else
                {
                    mcmMessageText.mText = mcmMessageText.StringMessage;
                }
            }
            return mcmMessageText;
        }
        public static MCMessageText CreateDataRow(MCMessage msg, DataRow drMessage)
        {
            MCMessageText mcmMessageText = new MCMessageText(msg);
            if (mcmMessageText.mState == MCMqttMessageState.Subscribe)
            {
                // The row's Message column must hold a byte array for this cast; the decoded
                // string is then parsed as JSON.
                string str = MCUtil.MessageContentToStr((byte[])drMessage["Message"]);
                JObject message = MCConvert.JsonToJObject(str);
                if (message != null)
                {
                    string str2 = MCConvert.JsonGetString(message, "[text]", string.Empty);
                    // An empty "[text]" value falls back to the whole decoded string, so a row
                    // holding {"[text]":""} leaves StringMessage as that JSON text.
                    if (!string.IsNullOrEmpty(str2))
                    {
                        mcmMessageText.StringMessage = str2;
                    }
                    else
                    {
                        mcmMessageText.StringMessage = str;
                    }
                }
                else
                {
                    mcmMessageText.StringMessage = str;
                }
            }
            else
            {
                // Messages not in Subscribe state decode their own Message bytes instead of the
                // row.
                mcmMessageText.StringMessage = MCUtil.MessageContentToStr(mcmMessageText.Message);
            }
            // This second pass reads the text from JsonMessage as it stands after construction,
            // not from the row JSON parsed above; StringMessage serves only as the fallback.
            if (mcmMessageText.mState == MCMqttMessageState.Subscribe)
            {
                if (mcmMessageText.JsonMessage != null)
                {
                    mcmMessageText.mText = MCConvert.JsonGetString(mcmMessageText.JsonMessage, "[text]", mcmMessageText.StringMessage);
                }
                else
                {
                    mcmMessageText.mText = mcmMessageText.StringMessage;
                }
            }
            // Writes the text back into the JSON, raises the change command and refreshes the
            // database entry for this message.
            mcmMessageText.RefreshJsonMessage();
            return mcmMessageText;
        }

        public override string ToString()
        {
            // Every repealed message shows the same shared abstract string instead of its own
            // text.
            if (this.IsRepeal)
            {
                return MCMessage.mRepealAbstract;
            }
            return this.mText;
        }

        public override void Retry()
        {
            // Only messages that came from this client's own side are republished, and others are
            // ignored. Setting State raises StateChanged, and StringMessage is rebuilt from the
            // text so the resent payload matches it.
            if (this.FromOneself)
            {
                this.State = MCMqttMessageState.Publish;
                this.StringMessage = this.mText;
                this.RefreshJsonMessage();
                if (this.Chat != null)
                {
                    this.Chat.PublishMessageAsync(this);
                }
            }
        }
        public override void RefreshJsonMessage()
        {
            // JsonMessage is created on first use, so a message built without JSON still gets a
            // payload object.
            if (this.JsonMessage == null)
            {
                this.JsonMessage = new JObject();
            }
            this.JsonMessage["[text]"] = this.mText;
            MCMqttMessageEventArgs mme = new MCMqttMessageEventArgs(this);
            // Handlers receive the message itself through MCMqttMessageEventArgs.
            this.CommandInvoke("CommandChangeMessage", mme);
            MCMessage.ThreadRefreshDatabase(this);
        }
        public override void RefreshJsonMessage(JObject joChild)
        {
            if (this.JsonMessage == null)
            {
                this.JsonMessage = new JObject();
            }
            // The merge runs before the refresh, so mText always wins for "[text]": on an empty
            // JsonMessage, joChild {"[text]":"x","a":1} with mText "y" leaves
            // {"[text]":"y","a":1}.
            this.JsonMessage.Merge(joChild);
            this.RefreshJsonMessage();
        }
    }
}
