/*
 * Keeps a local folder and the user's net disk in step through MCServer. Start checks the account,
 * pulls remote files, pushes local ones, and then starts a FileWatcherThread on LocalPath and a
 * timer that repeats CheckRemoteFiles; Stop ends both. Local changes pass from LocalPathChanged to
 * MarkChanged and then to ProcessTask, which creates folders, uploads files or deletes remote
 * entries. mSyncedFiles is shared by both directions under mLock and holds the MD5 last synced for
 * each net-disk path. That hash decides what is skipped, downloaded or removed locally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Timers;
using MailChat;
using MailChatControl;
using Newtonsoft.Json.Linq;
using Tools;

namespace SydaRix
{
    /// <summary>
    /// 网盘同步（NetDiskControl 的数据）：本地同步文件夹的变化（FileWatcherThread）传到网盘，网盘的文件定时取到本地
    /// </summary>
    public class NetDiskController:MailChatControl.NotifyPropertyClass
    {
        private int m_SelectedOperation;
        public int SelectedOperation
        {
            get { return m_SelectedOperation; }
            set { m_SelectedOperation = value; }
        }

        private FileWatcherThread mWatcher;
        /// <summary>
        /// Elapsed runs CheckRemoteFiles on a thread-pool thread, so it can overlap with watcher
        /// events; mLock makes them take turns.
        /// </summary>
        private Timer mCheckingTimer;
        /// <summary>
        /// ProcessTask and CheckRemoteFiles both take this lock, and the mSyncedFiles changes they
        /// reach run inside it. C# locks are reentrant, so the nested ProcessTask calls that a
        /// created folder triggers do not block.
        /// </summary>
        private readonly object mLock = new object();
        /// <summary>
        /// 已同步的网盘文件（网盘路径 → MD5）：内容相同的不再上传或下载
        /// </summary>
        private readonly Dictionary<string, string> mSyncedFiles = new Dictionary<string, string>();

        /// <summary>
        /// 同步的记录
        /// </summary>
        public event Action<string> Log;

        /// <summary>
        /// 只同步的网盘文件夹（不是全部同步时）
        /// </summary>
        public List<string> SyncPaths { get; set; } = new List<string>();

        public NetDiskController()
        {

        }

        public string Mail
        {
            get { return DataManager.Instance.MMail.Mail; }
        }

        /// <summary>
        /// 本地同步文件夹
        /// </summary>
        public string LocalPath
        {
            get { return MCNetDiskSetting.Instance.LocalPath; }
        }

        /// <summary>
        /// 网盘上删除的文件移到的本地回收文件夹
        /// </summary>
        public string RecycleBinPath
        {
            get { return Path.Combine(AppConfig.UserProfile, "NetDiskRecycle"); }
        }

        /// <summary>
        /// Reflects only the folder watcher; the timer plays no part in this value.
        /// </summary>
        public bool IsRunning
        {
            get { return mWatcher != null; }
        }

        /// <summary>
        /// 开始同步：是网盘用户时先取网盘的文件、再传本地的文件，然后监视本地文件夹并定时检查网盘
        /// </summary>
        public bool Start()
        {
            // The as-cast yields null for any other result type. A missing or differently typed
            // result therefore fails the check, and nothing is started.
            MCServerResult<bool> mcsrUser = MCServer.Instance.CheckIsDesktopUser(Mail) as MCServerResult<bool>;
            if (mcsrUser == null || !mcsrUser.isSucceed || !mcsrUser.obj)
            {
                WriteLog("不是网盘用户，不能同步");
                return false;
            }
            Directory.CreateDirectory(LocalPath);
            // Remote files are pulled before local ones are pushed. Files just downloaded already
            // have their MD5 in mSyncedFiles, so UploadFile can skip them when the hash text
            // matches.
            CheckRemoteFiles();
            SyncDirectoryToRemote(LocalPath);
            StartFolderWatcher();
            // The interval is in milliseconds, so a setting of 60 gives 60000. A setting of zero
            // or less makes the Timer constructor throw.
            mCheckingTimer = new Timer(MCNetDiskSetting.Instance.RemoteCheckInterval * 1000);
            mCheckingTimer.Elapsed += (sender, e) => CheckRemoteFiles();
            mCheckingTimer.Start();
            return true;
        }

        public void Stop()
        {
            StopFolderWatcher();
            if (mCheckingTimer != null)
            {
                mCheckingTimer.Dispose();
                mCheckingTimer = null;
            }
        }

        /// <summary>
        /// 检查网盘的间隔（秒）
        /// </summary>
        public void SetRemoteCheckInterval(int inSeconds)
        {
            // The value is saved even when sync is not running and is used by the next Start. A
            // running timer switches to the new interval at once, and a value of zero or less
            // makes that assignment throw.
            MCNetDiskSetting.Instance.RemoteCheckInterval = inSeconds;
            if (mCheckingTimer != null)
            {
                mCheckingTimer.Interval = MCNetDiskSetting.Instance.RemoteCheckInterval * 1000;
            }
        }

        public void StartFolderWatcher()
        {
            // Any previous watcher is stopped first, so at most one watcher runs on LocalPath.
            StopFolderWatcher();
            mWatcher = new FileWatcherThread(LocalPath);
            mWatcher.OnChanged = LocalPathChanged;
            mWatcher.Start();
        }

        public void StopFolderWatcher()
        {
            if (mWatcher != null)
            {
                mWatcher.Stop();
                mWatcher = null;
            }
        }

        /// <summary>
        /// 本地同步文件夹有变化：还在的按其本身、已删除的按监视给出的判断文件或文件夹
        /// </summary>
        private void LocalPathChanged(object sender, FileWatcherArgs data)
        {
            // A path that is now neither a file nor a folder (because it was deleted) falls back
            // to data.IsFile.
            bool isFile = File.Exists(data.Path) || (!Directory.Exists(data.Path) && data.IsFile);
            // The change type is converted by name, so every name it can carry must exist in
            // NetDiskChangedType, or Enum.Parse throws.
            MarkChanged(isFile, data.Path, (NetDiskChangedType)Enum.Parse(typeof(NetDiskChangedType), data.Data.ChangeType.ToString()));
        }

        public void MarkChanged(bool isFile, string path, NetDiskChangedType changeType)
        {
            // The task runs at once on the caller's thread, and its result is discarded.
            ProcessTask(new NetDiskChangeTask() { IsFile = isFile, Path = path, ChangeType = changeType, Time = DateTime.Now });
        }

        /// <summary>
        /// 把一个本地变化同步到网盘：文件上传、文件夹创建（新的文件夹连同其中的文件夹与文件）、删除的从网盘删除
        /// </summary>
        public bool ProcessTask(NetDiskChangeTask task)
        {
            lock (mLock)
            {
                string strVirtualPath = GetVirtualPath(task.Path);
                if (task.ChangeType == NetDiskChangedType.Deleted)
                {
                    // A path recorded in mSyncedFiles counts as a file even if the task says
                    // otherwise. The third argument to DeleteNetDisk is true only when neither
                    // source marks the path as a file.
                    bool isFile = mSyncedFiles.Remove(strVirtualPath) || task.IsFile;
                    WriteLog("删除 " + strVirtualPath);
                    return MCServer.Instance.DeleteNetDisk(Mail, strVirtualPath, !isFile).isSucceed;
                }
                if (!task.IsFile)
                {
                    WriteLog("创建文件夹 " + strVirtualPath);
                    // A folder that is gone locally by the time the task runs is not created
                    // remotely. Only Created tasks also walk the folder's contents, through
                    // SyncDirectoryToRemote.
                    bool blnCreated = Directory.Exists(task.Path) && MCServer.Instance.CreateNetDiskPath(Mail, strVirtualPath).isSucceed;
                    if (task.ChangeType == NetDiskChangedType.Created && Directory.Exists(task.Path))
                    {
                        SyncDirectoryToRemote(task.Path);
                    }
                    return blnCreated;
                }
                // File tasks upload only while the file still exists locally.
                return File.Exists(task.Path) && UploadFile(task.Path, strVirtualPath);
            }
        }

        /// <summary>
        /// 上传文件到网盘路径：网盘已有同样内容时不传；有不同内容的同名文件时先删除它（覆盖）
        /// </summary>
        public bool UploadFile(string strPath, string strVirtualPath)
        {
            // Changes mSyncedFiles without taking mLock; within this class it is called only from
            // ProcessTask, which already holds the lock.
            string strMd5 = GetFileMD5(strPath);
            string strSynced;
            if (mSyncedFiles.TryGetValue(strVirtualPath, out strSynced))
            {
                if (strSynced == strMd5)
                {
                    return true;
                }
                // If the remote delete fails, the old entry stays and the upload is still
                // attempted.
                if (MCServer.Instance.DeleteNetDisk(Mail, strVirtualPath, false).isSucceed)
                {
                    mSyncedFiles.Remove(strVirtualPath);
                }
            }
            MCServerResult<MCNetDiskUploadResult> mcsrInfo = MCServer.Instance.GetNetDiskUploadInfo(Mail, strVirtualPath, strMd5);
            if (!mcsrInfo.isSucceed)
            {
                WriteLog("上传失败 " + strVirtualPath + "：" + mcsrInfo.msg);
                return false;
            }
            // An empty uploadUrl means no data is posted, but the file is still recorded as synced
            // below.
            if (!string.IsNullOrEmpty(mcsrInfo.obj.uploadUrl))
            {
                Dictionary<string, string> dicParameter = new Dictionary<string, string>();
                dicParameter["cookies"] = mcsrInfo.obj.cookies;
                JObject joUpload = HttpHandle.PostJson(mcsrInfo.obj.uploadUrl, dicParameter, strPath);
                // The (int?) cast gives null when status.code is missing, and null != 0, so a
                // reply without a code counts as a failure.
                if (joUpload == null || (int?)joUpload.SelectToken("status.code") != 0)
                {
                    WriteLog("上传失败 " + strVirtualPath);
                    return false;
                }
            }
            mSyncedFiles[strVirtualPath] = strMd5;
            WriteLog("上传 " + strVirtualPath);
            return true;
        }

        /// <summary>
        /// 上传本地文件夹中网盘还没有的文件夹与文件
        /// </summary>
        public void SyncDirectoryToRemote(string strDirectory)
        {
            // Only the top level is listed here. Each subfolder goes through ProcessTask as
            // Created, which calls this method again, so the whole tree is covered depth-first.
            foreach (string strDir in Directory.GetDirectories(strDirectory))
            {
                MarkChanged(false, strDir, NetDiskChangedType.Created);
            }
            foreach (string strFile in Directory.GetFiles(strDirectory))
            {
                MarkChanged(true, strFile, NetDiskChangedType.Created);
            }
        }

        /// <summary>
        /// 网盘的全部文件夹：每个文件夹下的文件与子文件夹
        /// </summary>
        public List<MCNetDiskResult> GetFileTree()
        {
            List<MCNetDiskResult> listResult = new List<MCNetDiskResult>();
            // The walk is breadth-first from the root: each folder listing adds its subfolders to
            // the queue, so the list starts with the root's result.
            Queue<string> queuePaths = new Queue<string>(new[] { "/" });
            while (queuePaths.Count > 0)
            {
                MCNetDiskResult ndrResult = MCServer.Instance.GetNetDiskFiles(Mail, false, queuePaths.Dequeue());
                // A listing with null dirs makes the whole tree null, and CheckRemoteFiles then
                // does nothing on that run.
                if (ndrResult.dirs == null)
                {
                    return null;
                }
                listResult.Add(ndrResult);
                ndrResult.dirs.ForEach(ndfDir => queuePaths.Enqueue(ndfDir.virtualPath));
            }
            return listResult;
        }

        /// <summary>
        /// 检查网盘：同步的文件夹中新的或改了的文件下载到本地（本地删除了的已同步文件由监视删除，不再下载），
        /// 网盘上删除的已同步文件从本地删除（或移到回收文件夹）
        /// </summary>
        public void CheckRemoteFiles()
        {
            lock (mLock)
            {
                List<MCNetDiskResult> listTree = GetFileTree();
                if (listTree == null)
                {
                    return;
                }
                List<MCNetDiskFile> listFiles = listTree.SelectMany(ndrResult => ndrResult.files ?? new List<MCNetDiskFile>()).Where(ndfFile => IsSyncPath(ndfFile.virtualPath)).ToList();
                // dirs needs no null check here, because GetFileTree returns null rather than any
                // result whose dirs is null.
                foreach (MCNetDiskFile ndfDir in listTree.SelectMany(ndrResult => ndrResult.dirs).Where(ndfDir => IsSyncPath(ndfDir.virtualPath)))
                {
                    Directory.CreateDirectory(GetLocalPath(ndfDir.virtualPath));
                }
                foreach (MCNetDiskFile ndfFile in listFiles)
                {
                    string strSynced;
                    if (!mSyncedFiles.TryGetValue(ndfFile.virtualPath, out strSynced) || strSynced != ndfFile.fileMd5)
                    {
                        DownloadFile(ndfFile);
                    }
                }
                // Synced entries in scope that no longer have a remote file are treated as deleted
                // on the net disk. ToList takes a snapshot of the keys because the dictionary
                // changes inside the loop.
                foreach (string strDeleted in mSyncedFiles.Keys.Where(strKey => IsSyncPath(strKey) && !listFiles.Any(ndfFile => ndfFile.virtualPath == strKey)).ToList())
                {
                    mSyncedFiles.Remove(strDeleted);
                    RemoveLocalFile(GetLocalPath(strDeleted));
                }
            }
        }

        private void DownloadFile(MCNetDiskFile ndfFile)
        {
            string strPath = GetLocalPath(ndfFile.virtualPath);
            // The MD5 is recorded before the download. On failure it is removed again, so the next
            // check retries the file.
            mSyncedFiles[ndfFile.virtualPath] = ndfFile.fileMd5;
            Directory.CreateDirectory(Path.GetDirectoryName(strPath));
            if (HttpHandle.GetFile(ndfFile.downloadPath, strPath))
            {
                WriteLog("下载 " + ndfFile.virtualPath);
            }
            else
            {
                mSyncedFiles.Remove(ndfFile.virtualPath);
                WriteLog("下载失败 " + ndfFile.virtualPath);
            }
        }

        private void RemoveLocalFile(string strPath)
        {
            if (!File.Exists(strPath))
            {
                return;
            }
            // Setting 1 moves the file into RecycleBinPath with a yyyyMMddHHmmss_ prefix in local
            // time. Two files with the same name removed within the same second collide there, and
            // File.Move throws. Any other value deletes the file outright.
            if (MCNetDiskSetting.Instance.SyncRemoteDeletedType == 1)
            {
                string strRecycle = Path.Combine(RecycleBinPath, DateTime.Now.ToString("yyyyMMddHHmmss") + "_" + Path.GetFileName(strPath));
                Directory.CreateDirectory(RecycleBinPath);
                File.Move(strPath, strRecycle);
            }
            else
            {
                File.Delete(strPath);
            }
            WriteLog("网盘已删除 " + strPath);
        }

        private bool IsSyncPath(string strVirtualPath)
        {
            // Matches a listed folder itself or anything below it. With /docs or /docs/ listed,
            // /docs/a.txt matches but /docsx/a.txt does not, because the prefix carries the
            // trailing slash.
            return MCNetDiskSetting.Instance.SyncAll || SyncPaths.Any(strPath => strVirtualPath == strPath || strVirtualPath.StartsWith(strPath.TrimEnd('/') + "/"));
        }

        /// <summary>
        /// 本地路径在网盘中的路径（/ 分隔）
        /// </summary>
        public string GetVirtualPath(string strPath)
        {
            // strPath must start with LocalPath. With LocalPath C:\Sync and the path
            // C:\Sync\a\b.txt, the remaining \a\b.txt goes to AnalyzeDiskURL. A path shorter than
            // LocalPath makes Substring throw.
            return CommonProc.AnalyzeDiskURL(strPath.Substring(LocalPath.Length));
        }

        /// <summary>
        /// 网盘路径在本地的路径
        /// </summary>
        public string GetLocalPath(string strVirtualPath)
        {
            // For /docs/a.txt, the path is trimmed to docs/a.txt, its separators are swapped, and
            // it is joined to LocalPath. The root / maps to LocalPath itself.
            return Path.Combine(LocalPath, strVirtualPath.Trim('/').Replace('/', Path.DirectorySeparatorChar));
        }

        private static string GetFileMD5(string strPath)
        {
            using (MD5 md5 = MD5.Create())
            using (FileStream fs = File.OpenRead(strPath))
            {
                // Gives 32 lowercase hex characters: BitConverter produces dash-separated
                // uppercase pairs, and the dashes are dropped and the case lowered.
                return BitConverter.ToString(md5.ComputeHash(fs)).Replace("-", "").ToLower();
            }
        }

        private void WriteLog(string strLog)
        {
            // Nothing happens when there are no subscribers. Handlers run on the calling thread,
            // which may be the timer's thread.
            Log?.Invoke(strLog);
        }
    }


}
