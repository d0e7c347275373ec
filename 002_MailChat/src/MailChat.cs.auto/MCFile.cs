using System;
using System.IO;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MailChatControl
{
    /// <summary>
    /// 文件消息的文件：服务器上的键、MD5、名字与大小，本地的文件夹与文件名，上传与下载状态
    /// </summary>
    public class MCFile : NotifyPropertyClass
    {
        public string mStrDirectory;
        public string mStrName;
        public MCFileDownloadState downloadState;
        private MCFileUploadState mUploadState;

        public string Key { get; set; }
        public string MD5 { get; set; }
        public string Name { get; set; }
        public long Length { get; set; }

        public MCFileUploadState UploadState
        {
            get { return mUploadState; }
            set { mUploadState = value; OnPropertyChanged("UploadState"); }
        }

        public MCFileDownloadState DownloadState
        {
            get { return downloadState; }
        }

        private MCFile mAttach;

        /// <summary>
        /// 上传：发出的（本地的）文件为其本身，没有时为 null
        /// </summary>
        public MCFile Upload { get; set; }

        /// <summary>
        /// 下载：收到的文件为其本身，没有时为 null
        /// </summary>
        public MCFile Download { get; set; }

        /// <summary>
        /// 附带的文件（名字与本地缓存），默认为其本身
        /// </summary>
        public MCFile Attach
        {
            get { return mAttach ?? this; }
            set { mAttach = value; }
        }

        /// <summary>
        /// 本地缓存的文件路径
        /// </summary>
        public string Cache
        {
            get { return Path.Combine(mStrDirectory ?? MailChatConst.DataDirectory, Path.GetFileName(mStrName ?? Name ?? string.Empty)); }
        }

        /// <summary>
        /// 已上传到服务器（有服务器上的键）
        /// </summary>
        public bool IsUploaded
        {
            get { return Key != null; }
        }

        /// <summary>
        /// 传输状态：失败、已在服务器与本地（成功）、待传（准备）
        /// </summary>
        public MCFileState State
        {
            get
            {
                if (mUploadState == MCFileUploadState.FAIL || downloadState == MCFileDownloadState.FAIL)
                {
                    return MCFileState.Failure;
                }
                return IsUploaded && downloadState == MCFileDownloadState.SUCCESS ? MCFileState.Success : MCFileState.Prepare;
            }
        }

        /// <summary>
        /// 开始传输：还没上传的（重新）上传，否则下载到本地缓存
        /// </summary>
        public void Start()
        {
            if (!IsUploaded)
            {
                UploadState = MCFileUploadState.READY;
                return;
            }
            mStrDirectory = mStrDirectory ?? MailChatConst.DataDirectory;
            mStrName = mStrName ?? Name;
            downloadState = MCFileDownloadState.NULL;
            MCMessage.PoolFileDownloaded(this);
        }

        /// <summary>
        /// 取消传输：标记为失败
        /// </summary>
        public void Cancel()
        {
            if (!IsUploaded)
            {
                UploadState = MCFileUploadState.FAIL;
            }
            else if (downloadState != MCFileDownloadState.SUCCESS)
            {
                downloadState = MCFileDownloadState.FAIL;
                OnPropertyChanged("DownloadState");
            }
        }

        /// <summary>
        /// 服务器上的数据（键、MD5、名字与大小）复制到 mcfFile
        /// </summary>
        public void CopyTo(MCFile mcfFile)
        {
            mcfFile.Key = Key;
            mcfFile.MD5 = MD5;
            mcfFile.Name = Name;
            mcfFile.Length = Length;
        }

        /// <summary>
        /// 副本（不带属性变化的订阅）
        /// </summary>
        public static MCFile GetNewInstance(MCFile mcfFile)
        {
            MCFile mcfNew = GetMCFileFromKey(mcfFile.Key, mcfFile.MD5, mcfFile.Name, mcfFile.Length);
            mcfNew.mStrDirectory = mcfFile.mStrDirectory;
            mcfNew.mStrName = mcfFile.mStrName;
            mcfNew.downloadState = mcfFile.downloadState;
            mcfNew.mUploadState = mcfFile.mUploadState;
            mcfNew.Upload = mcfFile.Upload == null ? null : mcfNew;
            mcfNew.Download = mcfFile.Download == null ? null : mcfNew;
            return mcfNew;
        }

        public string ToJsonString()
        {
            return GetJsonMessage().ToString(Formatting.None);
        }

        /// <summary>
        /// 还没有下载到本地
        /// </summary>
        public bool NeedInited
        {
            get { return downloadState != MCFileDownloadState.SUCCESS; }
        }

        public JObject GetJsonMessage()
        {
            return new JObject { ["key"] = Key, ["md5"] = MD5, ["name"] = Name, ["size"] = Length };
        }

        public static MCFile GetMCFileFromKey(string strKey, string strMD5, string strName, long lonLength)
        {
            MCFile mcfFile = new MCFile { Key = strKey, MD5 = strMD5, Name = strName, Length = lonLength, mStrName = strName };
            mcfFile.Download = mcfFile;
            return mcfFile;
        }

        /// <summary>
        /// 本地的文件（待上传）
        /// </summary>
        public static MCFile GetMCFileFromPath(string strFilePath)
        {
            MCFile mcfFile = new MCFile { Name = Path.GetFileName(strFilePath), Length = new FileInfo(strFilePath).Length };
            mcfFile.mStrDirectory = Path.GetDirectoryName(strFilePath);
            mcfFile.mStrName = mcfFile.Name;
            mcfFile.downloadState = MCFileDownloadState.SUCCESS;
            mcfFile.Upload = mcfFile;
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            using (FileStream fs = File.OpenRead(strFilePath))
            {
                mcfFile.MD5 = BitConverter.ToString(md5.ComputeHash(fs)).Replace("-", "").ToLower();
            }
            return mcfFile;
        }

        /// <summary>
        /// 收到的文件消息中的文件（file），没有时为 null
        /// </summary>
        public static MCFile CreateSubscribe(JObject joP)
        {
            JObject joFile = joP["file"] as JObject;
            if (joFile == null)
            {
                return null;
            }
            return GetMCFileFromKey((string)joFile["key"], (string)joFile["md5"], (string)joFile["name"], (long?)joFile["size"] ?? 0);
        }

        /// <summary>
        /// 本地消息表中一行（行号）的文件
        /// </summary>
        public static MCFile GetMCFileFromRow(long lonRowId)
        {
            JObject joContent = MCDatabase.GetMcDatabase(MCAccount.Default).GetContentFromBlockId(lonRowId);
            return joContent == null ? null : CreateSubscribe(joContent);
        }
    }
}
