using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MailChatControl
{
    /// <summary>
    /// 语音消息的语音：录音（WAV）的数据随消息发出（Base64），大小与时长
    /// </summary>
    public class MCVoice : NotifyPropertyClass
    {
        private MCVoiceUploadState mUploadState;

        /// <summary>
        /// WAV 数据（Base64），录音还没转换时为 null
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// 大小/字节
        /// </summary>
        public long Length { get; set; }

        /// <summary>
        /// 时长/秒
        /// </summary>
        public int SecondCount { get; set; }

        /// <summary>
        /// 本地的录音文件
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// 上传（发出的语音为其本身，没有时为 null）
        /// </summary>
        public MCVoice Upload { get; set; }

        public MCVoiceUploadState UploadState
        {
            get { return mUploadState; }
            set { mUploadState = value; OnPropertyChanged("UploadState"); }
        }

        /// <summary>
        /// 本地的录音
        /// </summary>
        public MCPath PathLocal
        {
            get { return new MCPath(Path); }
        }

        /// <summary>
        /// 随消息发出的数据
        /// </summary>
        public MCPath PathCloud
        {
            get { return new MCPath(Data); }
        }

        /// <summary>
        /// 把录音文件转为数据
        /// </summary>
        public void ReadWAV()
        {
            Data = Convert.ToBase64String(File.ReadAllBytes(Path));
        }

        /// <summary>
        /// WAV 数据
        /// </summary>
        public byte[] GetWAV()
        {
            return Data == null ? null : Convert.FromBase64String(Data);
        }

        public JObject GetJsonMessage()
        {
            return new JObject { ["data"] = Data, ["length"] = Length, ["seconds"] = SecondCount };
        }

        public string ToJsonString()
        {
            return GetJsonMessage().ToString(Formatting.None);
        }

        public static MCVoice GetMCVoiceFromData(string strData, long lonLength, int inSecoudCount)
        {
            return new MCVoice { Data = strData, Length = lonLength, SecondCount = inSecoudCount, mUploadState = MCVoiceUploadState.SUCCESS };
        }

        /// <summary>
        /// 录音文件（待转换）：时长由 WAV 头的每秒字节数算出
        /// </summary>
        public static MCVoice GetMCVoiceFromPath(string strWAVPath)
        {
            MCVoice mcvVoice = new MCVoice { Path = strWAVPath, Length = new FileInfo(strWAVPath).Length };
            using (BinaryReader brWAV = new BinaryReader(File.OpenRead(strWAVPath)))
            {
                brWAV.BaseStream.Seek(28, SeekOrigin.Begin);
                int inByteRate = brWAV.ReadInt32();
                mcvVoice.SecondCount = inByteRate > 0 ? (int)Math.Ceiling((mcvVoice.Length - 44) / (double)inByteRate) : 0;
            }
            mcvVoice.Upload = mcvVoice;
            return mcvVoice;
        }

        /// <summary>
        /// 收到的语音消息中的语音（voice），没有时为 null
        /// </summary>
        public static MCVoice CreateSubscribe(JObject joP)
        {
            JObject joVoice = joP["voice"] as JObject;
            if (joVoice == null)
            {
                return null;
            }
            return GetMCVoiceFromData((string)joVoice["data"], (long?)joVoice["length"] ?? 0, (int?)joVoice["seconds"] ?? 0);
        }

        /// <summary>
        /// 本地消息表中一行（行号）的语音
        /// </summary>
        public static MCVoice GetMCVoiceFromRow(long lonRowId)
        {
            JObject joContent = MCDatabase.GetMcDatabase(MCAccount.Default).GetContentFromBlockId(lonRowId);
            return joContent == null ? null : CreateSubscribe(joContent);
        }

        /// <summary>
        /// 副本（不带属性变化的订阅）
        /// </summary>
        public static MCVoice GetNewInstance(MCVoice mcvVoice)
        {
            MCVoice mcvNew = GetMCVoiceFromData(mcvVoice.Data, mcvVoice.Length, mcvVoice.SecondCount);
            mcvNew.Path = mcvVoice.Path;
            mcvNew.mUploadState = mcvVoice.mUploadState;
            mcvNew.Upload = mcvVoice.Upload == null ? null : mcvNew;
            return mcvNew;
        }
    }
}
