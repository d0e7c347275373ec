/*
 * Collects file-system events of one change type and reports them in a delayed batch, one per
 * path. AddChange appends under MyLocker and opens a window on the first event. When the window
 * closes, OnTimerCreateEvent empties the list and calls OnChanged outside the lock, so a handler
 * can add new changes without blocking.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using Tools;

namespace MailChatControl
{
    public class FileWatcherItem
    {
        public FileWatcherItem(WatcherChangeTypes type, int delayTime, MCHandler action)
        {
            DelayTime = delayTime;
            Type = type;
            OnChanged = action;
        }
        public int DelayTime { get; set; }
        public WatcherChangeTypes Type { get; set; } = WatcherChangeTypes.All;
        public object MyLocker { get; set; } = new object();
        public List<FileWatcherArgs> MyData { get; set; } = new List<FileWatcherArgs>();
        public MCHandler OnChanged { get; set; }
        public void AddChange(bool isFile, FileSystemEventArgs e)
        {
            lock (MyLocker)
            {
                if (MyData.Count == 0)
                {
                    // Only the event that finds the list empty starts the delay, so a burst gives
                    // one flush; after the clear, the next event starts a new window.
                    Task.Delay(DelayTime).ContinueWith(t => OnTimerCreateEvent(null));
                }
                MyData.Add(new FileWatcherArgs(e.FullPath, isFile, e));  
            }
        }

        public string ID
        {
            get
            {
                return string.Format("{0}_{1}", "watcherItem", Type);
            }
        }
        private void OnTimerCreateEvent(object state)
        {
            string[] results;
            List<FileWatcherArgs> e = new List<FileWatcherArgs>();
            lock (MyLocker)
            {
                results = MyData.Select(d => d.Path).Distinct().ToArray();
                for (int i = 0; i < results.Length; i++)
                {
                    // Paths keep first-seen order, but each keeps its newest event: changes A, B,
                    // A give the second A, then B.
                    e.Add(MyData.Last(d => d.Path == results[i]));
                }
                MyData.Clear();
            }
            for (int i = 0; i < e.Count; i++)
            {
                OnChanged?.Invoke(ID, e[i]);
            }
             
        }
    }
}
