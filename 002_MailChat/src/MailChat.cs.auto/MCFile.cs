using System;
using System.IO;
using System.Security.Cryptography;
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
            return new MCFile { Key = strKey, MD5 = strMD5, Name = strName, Length = lonLength, mStrName = strName };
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
