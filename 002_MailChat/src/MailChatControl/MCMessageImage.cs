/*
 * Represents a chat message that carries exactly one MCImage. The message is built either for
 * sending, through the CreatePublish overloads, or from received or stored data, through
 * CreateSubscribe and CreateDataRow. For a sent message, assigning mccChat adds the message to the
 * chat at once. UploadImage then runs a background task that uploads the image, polls its progress
 * and either publishes the message or marks it as an error. ShowState is derived from the image's
 * upload progress, and the Image setter attaches or detaches the progress handler and frees the
 * image it replaces.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Data;
using Newtonsoft.Json.Linq;

namespace MailChatControl
{
    public class MCMessageImage : MCMessage
    {
        /// <summary>
        /// Backing field for Image; assign through Image so that the handler and freeing logic
        /// runs.
        /// </summary>
        MCImage mImage;
        /// <summary>
        /// 消息Json中图片的字段（Image）
        /// </summary>
        MCMessageType mcmtType = MCMessageType.Image;

        /// <summary>
        /// 聊天盒子：设置时（自己发出的）消息即加入聊天，上传中就显示
        /// </summary>
        MCChat mccChat
        {
            get { return Chat; }
            // The value is not stored here; the setter marks the message as self-sent and asks the
            // chat to add it, while the getter reads the base Chat.
            set
            {
                IsSelf = true;
                value.AddMessage(this);
            }
        }

        /// <summary>
        /// 消息中的图片（只有一张）
        /// </summary>
        public System.Collections.Generic.List<MCImage> Images
        {
            // Builds a new one-element list on every call; when no image is set, the list holds a
            // single null.
            get { return new System.Collections.Generic.List<MCImage> { mImage }; }
        }

        /// <summary>
        /// 与此消息同列的消息（其 Messages 为聊天的消息），不在聊天中时为 null
        /// </summary>
        public MCMessage FirstOwner
        {
            // Returns this message itself when it belongs to a chat, so MessageIndex searches this
            // message's own Messages.
            get { return Chat == null ? null : this; }
        }

        /// <summary>
        /// 在 FirstOwner.Messages 中的位置，不在其中时为 -1
        /// </summary>
        public int MessageIndex
        {
            // Gives -1 whenever Chat is null, because FirstOwner is then null.
            get { return FirstOwner == null ? -1 : FirstOwner.Messages.IndexOf(this); }
        }

        /// <summary>
        /// 发布到聊天
        /// </summary>
        void PublishMessage()
        {
            // Called without awaiting, so this method returns before publishing finishes and any
            // result is discarded.
            Chat.PublishMessageAsync(this);
        }

        /// <summary>
        /// 刷新显示
        /// </summary>
        void RefreshShow()
        {
            // The value is recomputed before the change is raised so that listeners read the
            // updated ShowState.
            RefreshShowState();
            RaisePropertyChanged("ShowState");
        }
        public MCImage Image
        {
            get { return mImage; }
            set
            {
                if (mImage != null)
                {
                    // The handler is detached and the field cleared before Free, so nothing raised
                    // while freeing is forwarded and Image already reads null.
                    mImage.PropertyChanged -= MCMessageImage_PropertyChanged; MCImage mcmiTemp = mImage; mImage = null;
                    mcmiTemp.Free();
                }
                mImage = value;
                if (mImage != null)
                {
                    // ProgressPercent is a fraction where 1 means done; an image that has already
                    // finished uploading gets no progress handler.
                    if (mImage.ProgressPercent != 1)
                    {
                        mImage.PropertyChanged += MCMessageImage_PropertyChanged;
                    }
                }
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private MCMessageImage()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private MCMessageImage(MCMessage msg)
            : base(msg)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MCMessageImage CreatePublish(MCChat mccChat)
        {
            // Passes a null image, which the next overload replaces with a new empty MCImage.
            return CreatePublish(mccChat, default(MCImage));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MCMessageImage CreatePublish(MCChat mccChat, MCImage mciImaage)
        {
            // The base constructor receives a null message.
            MCMessageImage mcmi = new MCMessageImage(default(MCMessage));
            // The image is set before the chat, so the message already has its image when it is
            // added and shown.
            mcmi.Image = mciImaage == null ? new MCImage() : mciImaage;
            mcmi.mccChat = mccChat;
            mcmi.MessageType = MCMessageType.ChatImage;
            mcmi.State = MCState.Created;
            mcmi.ShowState = MCMessageShowState.State0;
            mcmi.From = MCUser.ThisUser;
            // UploadImage moves State from Created to Sending and starts the background upload.
            mcmi.UploadImage();
            return mcmi;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MCMessageImage CreatePublish(MCChat mccChat, string strImagePath)
        {
            MCMessageImage mcmi = new MCMessageImage(default(MCMessage));
            mcmi.Image = new MCImage(strImagePath);
            mcmi.mccChat = mccChat;
            mcmi.MessageType = MCMessageType.ChatImage;
            mcmi.State = MCState.Created;
            mcmi.ShowState = MCMessageShowState.State0;
            mcmi.From = MCUser.ThisUser;
            mcmi.UploadImage();
            return mcmi;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MCMessageImage CreatePublish(MCChat mccChat, string strKey, string strMD5, string strName, long lonLength, int inWidth, int inHeight)
        {
            MCMessageImage mcmi = new MCMessageImage(default(MCMessage));
            mcmi.Image = new MCImage(strKey, strMD5, strName, lonLength, inWidth, inHeight);
            mcmi.mccChat = mccChat;
            mcmi.MessageType = MCMessageType.ChatImage;
            mcmi.State = MCState.Created;
            mcmi.ShowState = MCMessageShowState.State0;
            mcmi.From = MCUser.ThisUser;
            (new Task(() => { mcmi.UploadImage(); })).Start();
            return mcmi;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MCMessageImage CreateSubscribe(MCMessage msg, JObject joP)
        {
            MCMessageImage mcmi = null;
            // The "Image" field holds JSON as a string, which is parsed a second time; a missing
            // or invalid value throws.
            string strJsonImage = (string)joP["Image"];
            JObject joData = JObject.Parse(strJsonImage);
            MCImage mciImage = MCImage.CreateSubscribe(joData);
            mcmi = new MCMessageImage(msg);
            mcmi.Image = mciImage;
            // Received messages upload synchronously on the caller's thread and only refresh
            // ShowState; they neither publish nor change State.
            mcmi.UploadImagePublishMessage();
            return mcmi;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MCMessageImage CreateSubscribe0(MCMessage msg, JObject joP)
        {
            // Same result as CreateSubscribe.
            return CreateSubscribe(msg, joP);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MCMessageImage CreateDataRow(MCMessage msg, DataRow drMessage)
        {
            MCMessageImage mcmi = null;
            // The image JSON comes from the message's own JsonMessage, not from drMessage.
            string strJsonImage = (string)msg.JsonMessage["Image"];
            JObject joData = JObject.Parse(strJsonImage);
            MCImage mciImage = MCImage.CreateSubscribe(joData);
            mcmi = new MCMessageImage(msg);
            mcmi.Image = mciImage;
            mcmi.UploadImagePublishMessage();
            return mcmi;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void MCMessageImage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raises any image property change as a change of Image, so bindings on Image
            // refresh.
            RaisePropertyChanged("Image");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Image_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged("Image");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RefreshShowState()
        {
            // Progress maps to the enum as truncated percent plus one: 0 gives 1, 0.5 gives 51,
            // 0.999 gives 100 and 1 gives 101; with no image the result is State0.
            ShowState = Image == null ? MCMessageShowState.State0 : (MCMessageShowState)((int)(Image.ProgressPercent * 100) + 1);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UploadImage()
        {
            // ShowState and State are set synchronously, before the background task starts.
            RefreshShowState();
            State = MCState.Sending;
            (new Task(() =>
            {
                // Image can be cleared by Dispose or by the setter while the task runs.
                if (Image == null) return;
                Image.Upload();
                // If the upload has not finished, ShowState is refreshed six times at 3-second
                // intervals, about 15 seconds in all, before the outcome is decided.
                if(Image.ProgressPercent != 1)
                {
                    RefreshShowState();
                    Thread.Sleep(3000);
                    RefreshShowState();
                    Thread.Sleep(3000);
                    RefreshShowState();
                    Thread.Sleep(3000);
                    RefreshShowState();
                    Thread.Sleep(3000);
                    RefreshShowState();
                    Thread.Sleep(3000);
                    RefreshShowState();
                }
                if (Image == null) return;
                // The search matches this exact instance; if the message has been removed from the
                // chat, the image is freed and nothing is published.
                MCMessage msgError = mccChat.Messages.Search(delegate(MCMessage msg)
                {
                    return msg == this;
                });
                if (msgError == null)
                {
                    Image.Free();
                    return;
                }
                if (Image.ProgressPercent == 1)
                {
                    // Publishes only while the message is not freed and is still Sending, and
                    // while keProgress differs from 99.
                    if (msgError.FreeState == MCFreeState.NotFree && msgError.State == MCState.Sending && Image.keProgress != 99)
                        PublishMessage();
                }
                else
                {
                    // A message left unfinished after polling is marked Error, which Retry can
                    // restart.
                    msgError.State = MCState.Error;
                    RefreshShow();
                }
            })).Start();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UploadImagePublishMessage()
        {
            Image.Upload();
            RefreshShowState();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Retry()
        {
            // The base Retry runs first; UploadImage then sets State back to Sending, which the
            // publish check requires.
            base.Retry();
            UploadImage();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Every image message gives the same fixed text, whatever its image.
            return "（图片）";
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RefreshJsonMessage()
        {
            // Throws if Image is null; the string is parsed into a JObject before the base class
            // takes it.
            string strJsonMessage = MCMessageTypeHandle.MCMessageToString(mcmtType, Image.ToString());
            base.RefreshJsonMessage(JObject.Parse(strJsonMessage));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void RefreshJsonMessage(JObject joChild)
        {
            string strJsonMessage = MCMessageTypeHandle.MCMessageToString(mcmtType, Image.ToString());
            // Stores the string under the enum name "Image", the same key CreateSubscribe reads;
            // JObject.Add throws if that key already exists.
            joChild.Add(MCMessageType.Image.ToString(), strJsonMessage);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // The base class is disposed first, then the image handler is detached and the image
            // freed.
            base.Dispose(disposing);
            if (Image != null)
            {
                Image.PropertyChanged -= Image_PropertyChanged;
                MCImage mci = Image; Image = null; mci.Free();
            }
        }
    }
}
