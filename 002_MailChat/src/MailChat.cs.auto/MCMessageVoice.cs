/*
 * Wraps a voice clip as a chat message, following the same pattern as the file message. Outgoing
 * messages come from the CreatePublish overloads, which all end in the chat-and-MCVoice overload.
 * Incoming messages come from CreateSubscribe0, which builds from a JSON payload, or from
 * CreateDataRow, which builds from a stored row. Setting Voice subscribes the message to the
 * clip's PropertyChanged, so each UploadState change re-derives ShowState, and a return to READY
 * calls UploadVoice. UploadVoice queues the message on the voice upload pool and sets UploadIng,
 * and WAVToDataPublishMessage sends the message only after that upload reached SUCCESS. Unlike a
 * file message, no download is started when a voice message arrives, and only upload failure
 * affects ShowState.
 */
using MailChatControl.Properties;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Data;
using System.Windows;
using Tools;

namespace MailChatControl
{
    /// <summary>
    /// 聊天消息语音数据
    /// </summary>
    public class MCMessageVoice : MCMessage
    {
        /// <summary>
        /// 数据 - 语音
        /// </summary>
        private MCVoice mVoice;

        /// <summary>
        /// 数据 - 语音
        /// </summary>
        public MCVoice Voice
        {
            get { return mVoice; }
            set
            {
                // A null clip throws NullReferenceException at the subscription below, so Voice
                // must always be given a real MCVoice.
                mVoice = value;
                //语音属性变化
                mVoice.PropertyChanged += Voice_PropertyChanged;
            }
        }

        /// <summary>
        /// 私有构造函数
        /// </summary>
        private MCMessageVoice() : base()
        {
            // Only the parameterless constructor tags the message ChatVoice; the copying
            // constructor leaves MessageType to base(msg).
            this.MessageType = MCMessageType.ChatVoice;
        }

        /// <summary>
        /// 私有构造函数 - 依据
        /// </summary>
        /// <param name="msg">依据</param>
        private MCMessageVoice(MCMessage msg) : base(msg)
        {
        }

        #region 下发消息


        /// <summary>
        /// 创建下发消息
        /// </summary>
        /// <param name="mccChat">聊天盒子</param>
        /// <returns>创建后的下发消息</returns>
        public static MCMessageVoice CreatePublish(MCChat mccChat)
        {
            // An empty MCVoice lets the clip be filled in later, and it is still hooked for change
            // events through Voice.
            return MCMessageVoice.CreatePublish(mccChat, new MCVoice());
        }

        /// <summary>
        /// 创建下发消息
        /// </summary>
        /// <param name="mccChat">聊天盒子</param>
        /// <param name="mcvVoice">语音数据</param>
        /// <returns>创建后的下发消息</returns>
        public static MCMessageVoice CreatePublish(MCChat mccChat, MCVoice mcvVoice)
        {
            //数据消息准备上传
            MCMessageVoice mcmPublish = new MCMessageVoice();
            // Going through Voice instead of mVoice attaches Voice_PropertyChanged, which later
            // restarts the upload when the state returns to READY.
            mcmPublish.Voice = mcvVoice;
            //设置聊天
            mcmPublish.Chat = mccChat;
            mcmPublish.From = mccChat.OwnMail;
            mcmPublish.To = mccChat.ToMail;
            //创建时间
            mcmPublish.CreateTime = Tools.Time.GetTimeStampInt();
            //私聊
            if (mccChat.ChatType.Value == MCChatType.UNIT.Value)
            {
                //标记消息为一对一消息
                mcmPublish.McType = MCMessageType.UNIT;
            }
            //讨论组
            if (mccChat.ChatType.Value == MCChatType.GROUP.Value)
            {
                //标记消息为群消息
                mcmPublish.McType = MCChatType.GROUP;
            }
            // ShowState starts as SUCCESS and becomes FAIL only if the clip's upload has already
            // failed.
            mcmPublish.RefreshShowState();
            return mcmPublish;
        }

        /// <summary>
        /// 创建下发消息
        /// </summary>
        /// <param name="mccChat">聊天盒子</param>
        /// <param name="strData">数据</param>
        /// <param name="lonLength">大小</param>
        /// <param name="inSecoudCount">时长</param>
        /// <returns>创建后的下发消息</returns>
        public static MCMessageVoice CreatePublish(MCChat mccChat, String strData, Int64 lonLength, Int32 inSecoudCount)
        {
            //语音数据
            MCVoice voice = MCVoice.GetMCVoiceFromData(strData, lonLength, inSecoudCount);
            //创建下发消息
            MCMessageVoice mcmPublish = MCMessageVoice.CreatePublish(mccChat, voice);
            // This overload, which builds from encoded data with its length and seconds, and the
            // WAV-path overload below both end in the chat-and-voice overload.
            return mcmPublish;
        }

        /// <summary>
        /// 创建下发消息
        /// </summary>
        /// <param name="mccChat">聊天盒子</param>
        /// <param name="strWAVPath">语音路径</param>
        /// <returns>创建后的下发消息</returns>
        public static MCMessageVoice CreatePublish(MCChat mccChat, String strWAVPath)
        {
            //语音数据
            MCVoice voice = MCVoice.GetMCVoiceFromPath(strWAVPath);
            //创建下发消息
            MCMessageVoice msgPublish = MCMessageVoice.CreatePublish(mccChat, voice);
            return msgPublish;
        }
        #endregion

        #region 上发消息        
        /// <summary>
        /// 创建上发消息
        /// </summary>
        /// <param name="msg">消息</param>
        /// <param name="joP">消息体/返回消息体</param>
        /// <returns>创建后的上发消息</returns>
        public static MCMessageVoice CreateSubscribe(MCMessage msg, JObject joP)
        {
            // Unlike the file message, nothing is queued after building, so this gives the same
            // result as calling CreateSubscribe0 directly.
            MCMessageVoice mcmVoice = MCMessageVoice.CreateSubscribe0(msg, joP);
            return mcmVoice;
        }

        /// <summary>
        /// 创建上发消息副本 没有线程
        /// </summary>
        /// <param name="msg">消息</param>
        /// <param name="joP">消息体/返回消息体</param>
        /// <returns>创建后的上发消息</returns>
        public static MCMessageVoice CreateSubscribe0(MCMessage msg, JObject joP)
        {
            //语音数据
            MCVoice voice = MCVoice.CreateSubscribe(joP);
            // A payload without voice data gives null, never a message with no Voice for
            // RefreshShowState to read.
            if (voice != null)
            {
                //数据消息创建成功
                MCMessageVoice mcmVoice = new MCMessageVoice(msg);
                mcmVoice.Voice = voice;
                mcmVoice.RefreshShowState();
                //返回消息体
                return mcmVoice;
            }
            return null;
        }

        /// <summary>
        /// 创建上发消息
        /// </summary>
        /// <param name="msg">消息</param>
        /// <param name="drMessage">数据行</param>
        /// <returns>创建后的上发消息</returns>
        public static MCMessageVoice CreateDataRow(MCMessage msg, DataRow drMessage)
        {
            //语音数据
            MCVoice voice = MCVoice.GetMCVoiceFromRow(Convert.ToInt64(drMessage["_id"]));
            // A row whose _id finds no stored clip gives null; a DBNull or non-numeric _id makes
            // Convert.ToInt64 throw before the lookup.
            if (voice != null)
            {
                //数据消息创建成功
                MCMessageVoice mcmVoice = new MCMessageVoice(msg);
                mcmVoice.Voice = voice;
                mcmVoice.RefreshShowState();
                //返回消息
                return mcmVoice;
            }
            return null;
        }
        #endregion

        /// <summary>
        /// 消息属性变化
        /// </summary>
        /// <param name="sender">消息</param>
        /// <param name="e">属性</param>
        private void MCMessageImage_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// 语音属性变化
        /// </summary>
        /// <param name="sender">数据</param>
        /// <param name="e">属性</param>
        public void Voice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only UploadState changes are acted on; every other property change is ignored.
            if (e.PropertyName == "UploadState")
            {
                this.RefreshShowState();
                //重新转换（Retry）
                if (this.Voice.UploadState == MCVoiceUploadState.READY)
                {
                    // Unlike the file message, READY alone triggers the upload, with no key check;
                    // UploadVoice itself still refuses end states and an upload that is already
                    // running.
                    this.UploadVoice();
                }
            }
        }

        /// <summary>
        /// 刷新显示状态
        /// </summary>
        public void RefreshShowState()
        {
            // For example, UploadState FAIL gives FAIL, and any other state, including
            // SUCCESS_TIMEOUT, gives SUCCESS.
            this.ShowState = MCMessageShowState.SUCCESS;
            //上传数据失败
            if (this.Voice.UploadState == MCVoiceUploadState.FAIL)
            {
                this.ShowState = MCMessageShowState.FAIL;
                return;
            }
        }

        /// <summary>
        /// 上传语音数据
        /// </summary>
        public void UploadVoice()
        {
            //上传成功或失败状态为1个已完成状态可判断是否开启线程上传
            if (
                (Voice.UploadState != MCVoiceUploadState.SUCCESS) &&
                (Voice.UploadState != MCVoiceUploadState.SUCCESS_TIMEOUT) &&
                (Voice.UploadState != MCVoiceUploadState.FAIL)
                )
            {
                // Reached only when UploadState is not SUCCESS, SUCCESS_TIMEOUT or FAIL; UploadIng
                // is set true before queuing, so a repeated call while it is true queues nothing.
                if ((MCUnit.mbBackgroundWorking == false) && (this.UploadIng == false))
                {
                    //设置线程启动状态
                    this.UploadIng = true;
                    //上传语音数据
                    MCMessage.PoolUploadVoice(this);
                }
            }
        }

        /// <summary>
        /// 转换WAV音频数据到数据
        /// </summary>
        public void WAVToDataPublishMessage()
        {
            // Sending needs no background work, an upload this message started, and an upload that
            // ended in SUCCESS; SUCCESS_TIMEOUT does not qualify.
            if ((MCUnit.mbBackgroundWorking == false) && (this.UploadIng == true) && (Voice.UploadState == MCVoiceUploadState.SUCCESS))
            {
                //转换WAV音频数据到数据
                MCMessageVoice.PoolSendMessageVoice(this);
            }
        }

        /// <summary>
        /// 重新尝试，防止网络原因发送失败
        /// </summary>
        public override void Retry()
        {
            // Retry acts only on messages currently shown as failed.
            if (this.ShowState.Value == MCMessageShowState.FAIL.Value)
            {
                //重新尝试上传语音
                if (this.Voice.UploadState == MCVoiceUploadState.FAIL)
                {
                    // Moving FAIL to READY is the transition that Voice_PropertyChanged watches
                    // for to call UploadVoice; unlike the file message, no download check follows.
                    this.Voice.UploadState = MCVoiceUploadState.READY;
                }
            }
        }

        /// <summary>
        /// 获取消息的字符串
        /// </summary>
        /// <returns>消息字符串</returns>
        public override String ToString()
        {
            // Fixed preview text for voice messages, independent of the clip.
            return "[语音]";
        }

        /// <summary>
        /// 刷新Json消息
        /// </summary>
        public override void RefreshJsonMessage()
        {
            JObject jo = this.GetJsonMessage();
            //消息载数据
            JObject joPayload = new JObject();
            if (this.mVoice != null)
            {
                // The clip's JSON goes onto the top-level object under "voice", while "PAYLOAD" is
                // set to a new empty object.
                jo["voice"] = this.mVoice.GetJsonMessage();
            }
            jo["PAYLOAD"] = joPayload;
            this.JsonObject = jo;
        }

        /// <summary>
        /// 刷新Json消息
        /// </summary>
        /// <param name="joChild">自消息</param>
        public override void RefreshJsonMessage(JObject joChild)
        {
            this.RefreshJsonMessage();
            if (joChild != null)
            {
                // PAYLOAD here is the empty object just built, so the child becomes its only
                // "voice" entry; a null child leaves PAYLOAD empty.
                JObject jo = (JObject)this.JsonObject["PAYLOAD"];
                jo["voice"] = joChild;
            }
        }

        /// <summary>
        /// 强制释放内存
        /// </summary>
        /// <param name="disposing">false:析构函数调用,true:程序员释放内存</param>
        protected override void Dispose(Boolean disposing)
        {
        }
    }
}
