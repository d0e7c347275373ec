/*
 * Wraps a file attachment as a chat message and drives its upload, download and display state.
 * Outgoing messages come from the CreatePublish overloads, which all end in the chat-and-MCFile
 * overload that fills in the sender, recipient, time and chat kind. Incoming messages come from
 * CreateSubscribe, which builds from a JSON payload, or from CreateDataRow, which builds from a
 * stored row. Setting File subscribes the message to the file's PropertyChanged, so each
 * UploadState change re-derives ShowState, and a return to READY with no Key restarts UploadFile.
 * UploadFile queues the message on the upload pool and sets UploadIng, and
 * UploadFilePublishMessage sends the message only once that upload reached SUCCESS. Each step that
 * queues pool work is skipped while MCUnit.mbBackgroundWorking is set.
 */
using MailChatControl.Properties;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows;
using Tools;

namespace MailChatControl
{
    /// <summary>
    /// 聊天消息文件数据
    /// </summary>
    public class MCMessageFile : MCMessage
    {
        /// <summary>
        /// 数据 - 文件
        /// </summary>
        public MCFile mFile;

        /// <summary>
        /// 数据 - 文件
        /// </summary>
        public MCFile File
        {
            get { return mFile; }
            set
            {
                // A null value throws NullReferenceException at the subscription below, so File
                // must always be given a real MCFile.
                mFile = value;
                //文件属性变化
                mFile.PropertyChanged += File_PropertyChanged;
            }
        }

        /// <summary>
        /// 私有构造函数
        /// </summary>
        private MCMessageFile() : base()
        {
            // Only locally created outgoing messages are tagged ChatFile here; the copying
            // constructor leaves MessageType to whatever base(msg) sets.
            this.MessageType = MCMessageType.ChatFile;
        }

        /// <summary>
        /// 私有构造函数 - 依据
        /// </summary>
        /// <param name="msg">依据</param>
        private MCMessageFile(MCMessage msg) : base(msg)
        {
        }

        #region 下发消息


        /// <summary>
        /// 创建下发消息
        /// </summary>
        /// <param name="mccChat">聊天盒子</param>
        /// <returns>创建后的下发消息</returns>
        public static MCMessageFile CreatePublish(MCChat mccChat)
        {
            // A blank MCFile lets the file details be filled in after the message exists, and it
            // is still hooked for change events through File.
            return MCMessageFile.CreatePublish(mccChat, new MCFile());
        }

        /// <summary>
        /// 创建下发消息
        /// </summary>
        /// <param name="mccChat">聊天盒子</param>
        /// <param name="mcfFile">文件数据</param>
        /// <returns>创建后的下发消息</returns>
        public static MCMessageFile CreatePublish(MCChat mccChat, MCFile mcfFile)
        {
            //数据消息准备上传
            MCMessageFile mcmPublish = new MCMessageFile();
            // Assigning through the File property rather than mFile attaches File_PropertyChanged,
            // which is what later re-runs the upload when the state returns to READY.
            mcmPublish.File = mcfFile;
            //设置聊天
            mcmPublish.Chat = mccChat;
            // Sender and recipient are both taken from the chat, so the message addresses the
            // chat's own pair of mails.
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
            // ShowState is derived from the file's states at creation, so a file that already
            // failed shows as failed straight away; otherwise the message starts as SUCCESS.
            mcmPublish.RefreshShowState();
            return mcmPublish;
        }

        /// <summary>
        /// 创建下发消息
        /// </summary>
        /// <param name="mccChat">聊天盒子</param>
        /// <param name="strKey">数据库主键</param>
        /// <param name="strMD5">MD5码</param>
        /// <param name="strName">文件名字</param>
        /// <param name="lonLength">文件大小</param>
        /// <returns>创建后的下发消息</returns>
        public static MCMessageFile CreatePublish(MCChat mccChat, String strKey, String strMD5, String strName, Int64 lonLength)
        {
            //文件数据
            MCFile file = MCFile.GetMCFileFromKey(strKey, strMD5, strName, lonLength);
            //创建下发消息
            MCMessageFile mcmPublish = MCMessageFile.CreatePublish(mccChat, file);
            // This overload and the path-based one below both build the MCFile first, from a
            // stored key or from a disk path, and then share the chat-and-file overload, so every
            // outgoing file message is set up the same way.
            return mcmPublish;
        }

        /// <summary>
        /// 创建下发消息
        /// </summary>
        /// <param name="mccChat">聊天盒子</param>
        /// <param name="strFilePath">文件路径</param>
        /// <returns>创建后的下发消息</returns>
        public static MCMessageFile CreatePublish(MCChat mccChat, String strFilePath)
        {
            //文件数据
            MCFile file = MCFile.GetMCFileFromPath(strFilePath);
            //创建下发消息
            MCMessageFile msgPublish = MCMessageFile.CreatePublish(mccChat, file);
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
        public static MCMessageFile CreateSubscribe(MCMessage msg, JObject joP)
        {
            // CreateSubscribe0 only builds the message; this wrapper adds the automatic-download
            // check, so CreateSubscribe0 is the variant that starts no download.
            MCMessageFile mcmFile = MCMessageFile.CreateSubscribe0(msg, joP);
            // A null result means MCFile.CreateSubscribe gave no file for the payload; it is
            // returned as is and no download is tried.
            if (mcmFile != null)
            {
                //检查下载
                MCMessageFile.CheckDownlaod(mcmFile);
            }
            return mcmFile;
        }

        /// <summary>
        /// 创建上发消息副本 没有线程
        /// </summary>
        /// <param name="msg">消息</param>
        /// <param name="joP">消息体/返回消息体</param>
        /// <returns>创建后的上发消息</returns>
        public static MCMessageFile CreateSubscribe0(MCMessage msg, JObject joP)
        {
            //文件数据
            MCFile file = MCFile.CreateSubscribe(joP);
            // When the payload yields no file the caller gets null, never a message with an empty
            // File that RefreshShowState would have to read.
            if (file != null)
            {
                //数据消息创建成功
                MCMessageFile mcmFile = new MCMessageFile(msg);
                mcmFile.File = file;
                mcmFile.RefreshShowState();
                //返回消息体
                return mcmFile;
            }
            return null;
        }

        /// <summary>
        /// 检查下载
        /// </summary>
        /// <param name="mcmFile">数据消息</param>
        public static void CheckDownlaod(MCMessageFile mcmFile)
        {
            //未在后台工作、文件需要初始化、消息未要求不自动下载的时候启动文件下载
            if ((MCUnit.mbBackgroundWorking == false) && (mcmFile.File.NeedInited) && (mcmFile.mIsDontAutoDownload == false))
            {
                //自动下载文件
                mcmFile.DownloadFile();
            }
        }

        /// <summary>
        /// 创建上发消息
        /// </summary>
        /// <param name="msg">消息</param>
        /// <param name="drMessage">数据行</param>
        /// <returns>创建后的上发消息</returns>
        public static MCMessageFile CreateDataRow(MCMessage msg, DataRow drMessage)
        {
            //文件数据
            MCFile file = MCFile.GetMCFileFromRow(Convert.ToInt64(drMessage["_id"]));
            // A row whose _id finds no stored file gives null, the same contract as
            // CreateSubscribe0; a DBNull or non-numeric _id makes Convert.ToInt64 throw before the
            // lookup.
            if (file != null)
            {
                //数据消息创建成功
                MCMessageFile mcmFile = new MCMessageFile(msg);
                mcmFile.File = file;
                mcmFile.RefreshShowState();
                //返回消息
                return mcmFile;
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
        /// 文件属性变化
        /// </summary>
        /// <param name="sender">数据</param>
        /// <param name="e">属性</param>
        public void File_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only UploadState changes are acted on; a download state change does not refresh
            // ShowState through this handler.
            if (e.PropertyName == "UploadState")
            {
                this.RefreshShowState();
                //重新上传（Retry、MCFile.Start）
                if (this.File.UploadState == MCFileUploadState.READY && this.File.Key == null)
                {
                    // READY together with a null Key is the case that re-runs the upload, for
                    // example after Retry moves FAIL to READY; a file that already carries a Key
                    // is not uploaded again.
                    this.UploadFile();
                }
            }
        }

        /// <summary>
        /// 上传（发出的文件）
        /// </summary>
        public MCFile Upload
        {
            // Both accessors return null when no file is set instead of throwing, unlike the other
            // members that read File directly.
            get { return this.mFile == null ? null : this.mFile.Upload; }
        }

        /// <summary>
        /// 下载（收到的文件）
        /// </summary>
        public MCFile Download
        {
            get { return this.mFile == null ? null : this.mFile.Download; }
            // The setter has no null check, so a file must be set before Download is assigned.
            set { this.mFile.Download = value; }
        }

        /// <summary>
        /// 刷新显示状态
        /// </summary>
        public void RefreshShowState()
        {
            // Starts from SUCCESS and only ever downgrades, checking upload failure first and then
            // download failure; for example UploadState READY with DownloadState FAIL ends as
            // FAIL, while both states still in progress end as SUCCESS.
            this.ShowState = MCMessageShowState.SUCCESS;
            //上传数据失败
            if (this.File.UploadState == MCFileUploadState.FAIL)
            {
                this.ShowState = MCMessageShowState.FAIL;
                return;
            }
            //下载数据失败
            if (this.File.DownloadState == MCFileDownloadState.FAIL)
            {
                this.ShowState = MCMessageShowState.FAIL;
                return;
            }
        }

        /// <summary>
        /// 上传文件数据
        /// </summary>
        public void UploadFile()
        {
            //上传成功或失败状态为1个已完成状态可判断是否开启线程上传
            if (
                (File.UploadState != MCFileUploadState.SUCCESS) &&
                (File.UploadState != MCFileUploadState.SUCCESS_TIMEOUT) &&
                (File.UploadState != MCFileUploadState.FAIL)
                )
            {
                // Reached only when UploadState is not one of the end states SUCCESS,
                // SUCCESS_TIMEOUT or FAIL; UploadIng is set before queuing, so a repeated call
                // while it is true queues nothing.
                if ((MCUnit.mbBackgroundWorking == false) && (this.UploadIng == false))
                {
                    //设置线程启动状态
                    this.UploadIng = true;
                    //上传文件数据
                    MCMessage.PoolUploadFile(this);
                }
            }
        }

        /// <summary>
        /// 上传消息
        /// </summary>
        public void UploadFilePublishMessage()
        {
            // Publishing needs all three conditions: no background work, an upload this message
            // started (UploadIng), and an upload that ended in SUCCESS; SUCCESS_TIMEOUT does not
            // qualify.
            if ((MCUnit.mbBackgroundWorking == false) && (this.UploadIng == true) && (File.UploadState == MCFileUploadState.SUCCESS))
            {
                //发布数据消息
                MCMessageFile.PoolSendMessageFile(this);
            }
        }

        /// <summary>
        /// 下载文件数据
        /// </summary>
        public void DownloadFile()
        {
            // The default download saves under MailChatConst.DataDirectory using the file's own
            // name.
            this.DownloadFile(MailChatConst.DataDirectory, this.File.Name);
        }

        /// <summary>
        /// 下载文件数据
        /// </summary>
        /// <param name="strDirectory">文件夹路径</param>
        /// <param name="strName">文件名</param>
        public void DownloadFile(String strDirectory, String strName)
        {
            mFile.mStrDirectory = strDirectory;
            // GetFileName drops any directory part of the given name, so "a/b/report.txt" becomes
            // "report.txt", and each % is replaced by %25, so "50%.doc" is stored as "50%25.doc".
            mFile.mStrName = System.IO.Path.GetFileName(strName).Replace("%", "%25");
            // The state is reset to NULL before queuing, so the pool download starts from a clean
            // state instead of a previous FAIL or SUCCESS.
            mFile.downloadState = MCFileDownloadState.NULL;
            //下载文件数据
            MCMessage.PoolFileDownloaded(mFile);
        }

        /// <summary>
        ///  接收到的新消息中包含文件
        /// </summary>
        /// <param name="strDirectory">文件夹路径</param>
        /// <param name="strName">文件名称</param>
        private void DownloadFileReceiveMessage(String strDirectory, String strName)
        {
            mFile.mStrDirectory = strDirectory;
            // Uses the same name rule as DownloadFile, but nothing is queued: the file is only
            // marked as already downloaded.
            mFile.mStrName = System.IO.Path.GetFileName(strName).Replace("%", "%25");
            //标记文件已经下载成功
            mFile.downloadState = MCFileDownloadState.SUCCESS;
        }

        /// <summary>
        /// 重新尝试，防止网络原因发送失败
        /// </summary>
        public override void Retry()
        {
            // Only a message currently shown as failed is retried; any other message is left
            // untouched.
            if (this.ShowState.Value == MCMessageShowState.FAIL.Value)
            {
                //重新尝试上传文件
                if (this.File.UploadState == MCFileUploadState.FAIL)
                {
                    // Moving FAIL to READY is the UploadState change that File_PropertyChanged
                    // reacts to, restarting the upload for a file without a Key; the download
                    // check that follows covers received files.
                    this.File.UploadState = MCFileUploadState.READY;
                }
                //检查下载
                MCMessageFile.CheckDownlaod(this);
            }
        }

        /// <summary>
        /// 获取消息的字符串
        /// </summary>
        /// <returns>消息字符串</returns>
        public override String ToString()
        {
            // Fixed preview text for file messages, independent of the file's name.
            return "[文件]";
        }

        /// <summary>
        /// 刷新Json消息
        /// </summary>
        public override void RefreshJsonMessage()
        {
            JObject jo = this.GetJsonMessage();
            //消息载数据
            JObject joPayload = new JObject();
            if (this.mFile != null)
            {
                // The file's JSON goes onto the top-level object under "file", while "PAYLOAD" is
                // set to a new empty object below.
                jo["file"] = this.mFile.GetJsonMessage();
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
                // After the rebuild PAYLOAD is the empty object just created, so the child becomes
                // its only "file" entry; a null child leaves PAYLOAD empty.
                JObject jo = (JObject)this.JsonObject["PAYLOAD"];
                jo["file"] = joChild;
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
