/*
 * Holds the net-disk sync settings and reads the net-disk folder tree from the server.
 * MCNetDiskSetting is a lazily created shared instance. Its scalar settings each pass a fixed key
 * and a default to the base class's key/value load and save helpers. The sync folder chain is kept
 * in memory as a list and exposed as a slash-joined path. MCNetDiskManage asks MCServer for a
 * listing under the logged-in account's mail, copies the returned folders and files into a node's
 * Child list, and walks the folder tree to set each node's directory and reload flags.
 */
using System;
using System.Collections.Generic;
using Aliyun.OSS.Common;
using System.Windows;
using System.Xml.XPath;
using Newtonsoft.Json;
using Tools;

namespace MailChatControl
{
    public class MCNetDiskSetting :NotifyPropertyClass
    {
        static object mInstanceLockObject = new object();

        static MCNetDiskSetting mInstance = null;
        public static MCNetDiskSetting Instance
        {
            get
            {
                if (mInstance == null)
                {
                    // The outer null check skips locking once the instance exists; the inner check
                    // stops two racing threads from each creating one.
                    lock (mInstanceLockObject)
                    {
                        if (mInstance == null)
                            mInstance = new MCNetDiskSetting();
                    }
                }
                return mInstance;
            }
        }

        public MCNetDiskSetting()
        {
            // Starting with an empty list lets SyncPath be read before anything is set.
            this.mSyncPaths = new List<MCNetDiskFile>();
        }
        public string SectionKey
        {
            get
            {
                return "MCNetDiskSetting";
            }
        }

        public bool ServerRun
        {
            get
            {
                // The getter and setter of each setting must use the same key string, so changing
                // one alone loses the stored value.
                bool result = this.LoadKVBoolValue("ServerRun", true);
                return result;
            }
            set
            {
                this.SaveKVBoolValue("ServerRun", value);
            }
        }

        public int ServerId
        {
            get
            {
                return this.LoadKVIntValue("ServerId", 0);
            }
            set
            {
                this.SaveKVValue("ServerId", value);
            }
        }

        public string LocalPath
        {
            get
            {
                return this.LoadKVStringValue("LocalPath", DataStoreUtils.GetNetDiskPath());
            }
            set
            {
                this.SaveKVValue("LocalPath", value);
            }
        }

        public bool SyncAll
        {
            get
            {
                return this.LoadKVBoolValue("SyncAll", true);
            }
            set
            {
                this.SaveKVBoolValue("SyncAll", value);
            }
        }
        /// <summary>
        /// The sync folder chain lives only in memory and is not passed to the save helpers here.
        /// The setter accepts null, and the getter then replaces it with a fresh empty list.
        /// </summary>
        List<MCNetDiskFile> mSyncPaths = null;
        public List<MCNetDiskFile> SyncPaths
        {
            get
            {
                if (this.mSyncPaths == null)
                    this.mSyncPaths = new List<MCNetDiskFile>();
                return this.mSyncPaths;
            }
            set
            {
                this.mSyncPaths = value;               
            }
        }

        public string SyncPath
        {
            get
            {
                string result = "";
                if (this.SyncPaths != null)
                {
                    string temp = "/";
                    foreach (MCNetDiskFile item in this.SyncPaths)
                    {
                        // Names are joined with single slashes after a leading '/': a and b give
                        // '/', then '/a', then '/a/b', and an empty list yields '/'. A slash is
                        // added only when the text so far does not already end with one.
                        temp = (temp.EndsWith("/") ? temp : temp + "/") + item.name;
                    }
                    result = temp;
                }
                return result;
            }
            set
            {
                // Empty segments are dropped, so '/a//b/' gives a and b. The old list is then
                // cleared and rebuilt, and each entry gets dirNum '0' with the segment as both
                // name and dirName.
                string[] parts = value.Split(new string[] { "/" }, StringSplitOptions.RemoveEmptyEntries);
                this.SyncPaths.Clear();
                foreach (string item in parts)
                {
                    if (string.IsNullOrWhiteSpace(item))
                        continue;
                    this.SyncPaths.Add(new MCNetDiskFile() { dirNum = "0", name = item, dirName = item });
                }
                // The change notification is raised only when at least one segment was found, so
                // setting '/' empties the list without notifying.
                if (this.SyncPaths.Count > 0)
                    this.UpdateSyncPath(this.SyncPaths[0].rootId);
            }
        }

        /// <summary>
        /// 同步路径已更新（根为 strRootId）
        /// </summary>
        private void UpdateSyncPath(string strRootId)
        {
            this.OnPropertyChanged("SyncPath");
        }

        public int Concurrency
        {
            get
            {
                return this.LoadKVIntValue("Concurrency", 1);
            }
            set
            {
                this.SaveKVValue("Concurrency", value);
            }
        }

        public int UploadLimitType
        {
            get
            {
                return this.LoadKVIntValue("UploadLimitType", 1);
            }
            set
            {
                this.SaveKVValue("UploadLimitType", value);
            }
        }

        public int UploadLimit
        {
            get
            {
                return this.LoadKVIntValue("UploadLimit", 500);
            }
            set
            {
                this.SaveKVValue("UploadLimit", value);
            }
        }

        public int DownloadLimitType
        {
            get
            {
                return this.LoadKVIntValue("DownloadLimitType", 1);
            }
            set
            {
                this.SaveKVValue("DownloadLimitType", value);
            }
        }

        public int DownloadLimit
        {
            get
            {
                return this.LoadKVIntValue("DownloadLimit", 500);
            }
            set
            {
                this.SaveKVValue("DownloadLimit", value);
            }
        }

        /// <summary>
        /// 1秒到30天
        /// </summary>
        public int RemoteCheckInterval
        {
            get
            {
                // The value is stored under the key spelled 'RemotCheckInterval', which the setter
                // also uses. The getter returns the stored value without clamping.
                return this.LoadKVIntValue("RemotCheckInterval", 10);
            }
            set
            {
                   int remotIntvl = value;
                // The value is clamped to 1..2,592,000 seconds (30 × 24 × 60 × 60): 0 or -5 stores
                // 1, and 3,000,000 stores 2,592,000.
                if (remotIntvl <= 0)
                    remotIntvl = 1;
                else if (remotIntvl > 30 * 24 * 60 * 60)
                    remotIntvl = 30 * 24 * 60 * 60;
                this.SaveKVValue("RemotCheckInterval", remotIntvl);
            }
        }

        public int LocalCheckInterval
        {
            get
            {
                // The key is 'CheckInterval' rather than the property name. The setter clamps to
                // the same 1..2,592,000 range as RemoteCheckInterval.
                return this.LoadKVIntValue("CheckInterval", 5);
            }
            set
            {
                int intvl = value;
                if (intvl <= 0)
                    intvl = 1;
                else if (intvl > 30 * 24 * 60 * 60)
                    intvl = 30 * 24 * 60 * 60;
                this.SaveKVValue("CheckInterval", intvl);
            }
        }

        /// <summary>
        /// 同步远程删除的文件方式 0:删除本地文件 1:移动本地文件到回收目录
        /// </summary>
        public int SyncRemoteDeletedType
        {
            get
            {
                return this.LoadKVIntValue("SyncRemoteDeletedType", 1);
            }
            set
            {
                this.SaveKVValue("SyncRemoteDeletedType", value);
            }
        }

    }

    /// <summary>
    /// 网盘账号：读取网盘的目录树（MainWindow.NetDiskAccount / NetDiskRoot）
    /// </summary>
    public class MCNetDiskManage
    {
        static object mInstanceLockObject = new object();

        static MCNetDiskManage mInstance = null;
        public static MCNetDiskManage Instance
        {
            get
            {
                if (mInstance == null)
                {
                    lock (mInstanceLockObject)
                    {
                        if (mInstance == null)
                            mInstance = new MCNetDiskManage();
                    }
                }
                return mInstance;
            }
        }

        /// <summary>
        /// 登录账号的邮箱
        /// </summary>
        public string Mail
        {
            // The mail is read from DataManager on every access, so listings use the mailbox that
            // is current at call time.
            get { return DataManager.Instance.MMail.Mail; }
        }

        /// <summary>
        /// 网盘根目录（读取时从网盘取其下的文件夹树）
        /// </summary>
        public MCNetDiskFile Root
        {
            get
            {
                // Every read of Root makes a new server request and builds a fresh node. The
                // result code and message are discarded, so on failure this call sets no Child
                // list on the returned node.
                MCNetDiskFile ndfRoot = new MCNetDiskFile() { virtualPath = "/", IsDirectory = true };
                string strInfo;
                // Only folders are requested, nested folders are attached, and nothing is flagged
                // for reload.
                this.GetCloudDiskFile("/", true, ref ndfRoot, out strInfo, true, false);
                return ndfRoot;
            }
        }

        /// <summary>
        /// 读取网盘路径 strPath 下的文件夹（blnDirOnly 时只有文件夹）与文件到 ndfFile.Child；
        /// blnSubDirs 时连同服务器给出的下级文件夹，blnRefresh 时下级文件夹标记为用时再读。返回服务器的结果码（0 成功）
        /// </summary>
        public int GetCloudDiskFile(string strPath, bool blnDirOnly, ref MCNetDiskFile ndfFile, out string strRetInfo, bool blnSubDirs, bool blnRefresh)
        {
            MCNetDiskResult ndrResult = MCServer.Instance.GetNetDiskFiles(this.Mail, blnDirOnly, strPath);
            strRetInfo = ndrResult.ServerResult == null ? null : ndrResult.ServerResult.msg;
            // A reply without a dirs list returns -1 and leaves ndfFile.Child as it was. Otherwise
            // the method returns 0 without checking the server's result code.
            if (ndrResult.dirs == null)
            {
                return -1;
            }
            // Child is replaced, not merged. Folders come first, each flagged as a directory and
            // prepared by SetChild, and then the files follow; a missing files list adds nothing.
            ndfFile.Child = new List<MCNetDiskFile>();
            foreach (MCNetDiskFile ndfDir in ndrResult.dirs)
            {
                ndfDir.IsDirectory = true;
                this.SetChild(ndfDir, blnSubDirs, blnRefresh);
                ndfFile.Child.Add(ndfDir);
            }
            ndfFile.Child.AddRange(ndrResult.files ?? new List<MCNetDiskFile>());
            return 0;
        }

        private void SetChild(MCNetDiskFile ndfDir, bool blnSubDirs, bool blnRefresh)
        {
            // With blnSubDirs and not blnRefresh, IsRefresh is false and Child is the nested
            // folders. Without blnSubDirs, IsRefresh is true and Child is null, so the folder has
            // to be listed again. blnRefresh alone keeps the nested folders but still sets
            // IsRefresh.
            ndfDir.IsRefresh = blnRefresh || !blnSubDirs;
            ndfDir.Child = blnSubDirs ? ndfDir.dirs : null;
            // The same flags are applied recursively at every level of dirs. Each nested dirs list
            // must therefore be non-null, and the recursion goes as deep as the returned tree.
            foreach (MCNetDiskFile ndfSub in ndfDir.dirs)
            {
                ndfSub.IsDirectory = true;
                this.SetChild(ndfSub, blnSubDirs, blnRefresh);
            }
        }
    }
}
