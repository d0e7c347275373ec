/*
 * Describes one net-disk entry, file or folder, and fills itself from a server reply. parseResult
 * hands the reply's data object, or the reply itself, to Json.NET's Populate, which sets public
 * properties by matching JSON keys, by exact name first and then ignoring case. Several properties
 * are second views of the same field: IsDirectory over fileType, FullName over virtualPath, Name
 * over fileName and LocalPath over localPath. Setting either side of a pair therefore changes
 * both.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Tools;

namespace MailChatControl
{
    public class MCNetDiskFile : NotifyPropertyClass
    {
        private long m_fsTime = 0L;
        private string m_virtualPath = string.Empty;
        private string m_localPath = string.Empty;
        private string m_fileName = string.Empty;
        private string m_downloadPath = string.Empty;
        private string m_fileMd5 = string.Empty;
        private long m_fileSize = 0L;
        /// <summary>
        /// 1 means file and 0 means folder, so a new instance is a file until fileType or
        /// IsDirectory says otherwise.
        /// </summary>
        private int m_fileType = 1;
        private long m_createTime = 0L;
        private long m_modifyTime = 0L;
        private int m_subFileCount = 0;
        private int m_subDirCount = 0;
        /// <summary>
        /// Populate reuses these existing lists and appends to them, so parsing a second reply into
        /// the same object adds its dirs and files after the old ones.
        /// </summary>
        private List<MCNetDiskFile> m_dirs = new List<MCNetDiskFile>();
        private List<MCNetDiskFile> m_files = new List<MCNetDiskFile>();
        public long fsTime
        {
            get
            {
                return m_fsTime;
            }
            set
            {
                m_fsTime = value;
            }
        }
        public string virtualPath
        {
            get
            {
                return m_virtualPath;
            }
            set
            {
                m_virtualPath = value;
            }
        }
        public string localPath
        {
            get
            {
                return m_localPath;
            }
            set
            {
                m_localPath = value;
            }
        }
        public string fileName
        {
            get
            {
                return m_fileName;
            }
            set
            {
                m_fileName = value;
            }
        }
        public string downloadPath
        {
            get
            {
                return m_downloadPath;
            }
            set
            {
                m_downloadPath = value;
            }
        }
        public string fileMd5
        {
            get
            {
                return m_fileMd5;
            }
            set
            {
                m_fileMd5 = value;
            }
        }
        public long fileSize
        {
            get
            {
                return m_fileSize;
            }
            set
            {
                m_fileSize = value;
            }
        }
        public int fileType
        {
            get
            {
                return m_fileType;
            }
            set
            {
                m_fileType = value;
            }
        }
        public long createTime
        {
            get
            {
                return m_createTime;
            }
            set
            {
                m_createTime = value;
            }
        }
        public long modifyTime
        {
            get
            {
                return m_modifyTime;
            }
            set
            {
                m_modifyTime = value;
            }
        }
        public int subFileCount
        {
            get
            {
                return m_subFileCount;
            }
            set
            {
                m_subFileCount = value;
            }
        }
        public int subDirCount
        {
            get
            {
                return m_subDirCount;
            }
            set
            {
                m_subDirCount = value;
            }
        }
        public List<MCNetDiskFile> dirs
        {
            get
            {
                return m_dirs;
            }
            set
            {
                m_dirs = value;
            }
        }
        public List<MCNetDiskFile> files
        {
            get
            {
                return m_files;
            }
            set
            {
                m_files = value;
            }
        }
        /// <summary>
        /// 子文件夹与文件（网盘目录树）
        /// </summary>
        public List<MCNetDiskFile> Child { get; set; }
        /// <summary>
        /// 子文件夹还没有读取，用时从网盘读取
        /// </summary>
        public bool IsRefresh { get; set; }
        /// <summary>
        /// 是否文件夹（fileType 0 为文件夹）
        /// </summary>
        public bool IsDirectory
        {
            get { return m_fileType == 0; }
            // true stores 0 and false stores 1, so any fileType value other than 0 reads as not a
            // folder.
            set { m_fileType = value ? 0 : 1; }
        }
        /// <summary>
        /// 网盘中的完整路径
        /// </summary>
        public string FullName
        {
            // Read-only, so Populate never fills it; it changes only through virtualPath.
            get { return m_virtualPath; }
        }
        /// <summary>
        /// Same field as fileName. A JSON key name matches the lower-case name property exactly, so
        /// it does not reach this one.
        /// </summary>
        public string Name
        {
            get { return m_fileName; }
            set { m_fileName = value; }
        }
        /// <summary>
        /// Same field as localPath, which the JSON key localPath fills through the exact-match
        /// property.
        /// </summary>
        public string LocalPath
        {
            get { return m_localPath; }
            set { m_localPath = value; }
        }
        /// <summary>
        /// 同步路径中的一级文件夹：序号、名字、文件夹名与所在的根
        /// </summary>
        public string dirNum { get; set; }
        public string name { get; set; }
        public string dirName { get; set; }
        public string rootId { get; set; }
        public MCNetDiskFile()
        {
        }

        /// <summary>
        /// 读取服务器的应答（其 data 或对象本身）
        /// </summary>
        public void parseResult(JObject joResult)
        {
            // A data member that is missing or is not an object makes the as-cast yield null, so
            // the whole reply is read instead; a null joResult throws before that. Keys without a
            // matching property are ignored.
            JsonSerializer.CreateDefault().Populate((joResult["data"] as JObject ?? joResult).CreateReader(), this);
        }
    }
}
