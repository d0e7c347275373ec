/*
 * Watches one folder tree with two recursive FileSystemWatchers, one for every name and one for
 * .html files only, and turns their Changed, Created and Deleted events into batched
 * notifications. OnFolderChanged keeps one FileWatcherItem per change type in ChangedData and
 * hands each event to it, so events wait DelayTime before OnChanged sees them. An .html change can
 * be raised by both watchers, and the item's per-path reduction reports it once per batch. Start
 * creates only missing watchers, and Stop disposes them and clears the fields so Start can create
 * them again.
 */
using System;
using System.Linq;
using System.IO;
using Tools;

namespace MailChatControl
{
    public class FileWatcherThread
    {
        private FileSystemWatcher dirWatcher;
        private FileSystemWatcher fileWatcher;
        /// <summary>
        /// Milliseconds each FileWatcherItem waits after its first event before it reports, so 10
        /// seconds.
        /// </summary>
        private int DelayTime = 10000;
        private SafeDictionary<string, FileWatcherItem> ChangedData = new SafeDictionary<string, FileWatcherItem>();
        public string path { get; set; }
        public MCHandler OnChanged { get; set; }
        public ActionDelegate<string, string, Exception> WriteLog { get; set; }
        public FileWatcherThread(string _path)
        {
            path = _path;
        }
        public void Stop()
        {
            if (dirWatcher != null)
            {
                dirWatcher.Dispose();
                dirWatcher = null;
            }

            if (fileWatcher != null)
            {
                fileWatcher.Dispose();
                fileWatcher = null;
            }
        }

        public void Start()
        {
            if (dirWatcher == null)
            {
                dirWatcher = new FileSystemWatcher();
                StartWatcher(dirWatcher, true);
            }
            if (fileWatcher == null)
            {
                fileWatcher = new FileSystemWatcher();
                StartWatcher(fileWatcher, false);
            }
        }
        private void OnFolderChanged(object sender, FileSystemEventArgs e)
        {
            // A path counts as a file when it contains FILE_DIR anywhere, compared
            // case-insensitively.
            bool isFile = e.FullPath.ToLower().Contains(minero.HtmlDiskSync.DSMailSDK.FILE_DIR.ToLower());
            FileWatcherItem item;
            // 两个监视（以及 Mono 在线程池中分发的事件）同时报告时，查找与加入一起加锁
            lock (ChangedData.Lock)
            {
                item = ChangedData.FirstOrDefault(d => d.Value.Type == e.ChangeType).Value;
                if (item == null)
                {
                    item = new FileWatcherItem(e.ChangeType, DelayTime, OnChanged);
                    ChangedData.Add(item.ID, item);
                }
            }
            // Added outside the dictionary lock, because the item guards its own list.
            item.AddChange(isFile, e);  
        }
        private void StartWatcher(FileSystemWatcher watcher, bool isDir)
        {
            watcher.Filter = isDir ? "*" : "*.html";
            watcher.Path = path;
            watcher.EnableRaisingEvents = true;
            watcher.IncludeSubdirectories = true;

            watcher.NotifyFilter = NotifyFilters.Attributes
                   | NotifyFilters.CreationTime
                   | NotifyFilters.DirectoryName
                   | NotifyFilters.FileName
                   | NotifyFilters.LastAccess
                   | NotifyFilters.LastWrite
                   | NotifyFilters.Security
                   | NotifyFilters.Size;


            watcher.Changed += OnFolderChanged;
            watcher.Created += OnFolderChanged;
            watcher.Deleted += OnFolderChanged;


        }
    }
}
