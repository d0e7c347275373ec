/*
 * Holds one reported change: its full path, whether the path falls under the file folder, and the
 * raw watcher event.
 */
using System.IO;

namespace MailChatControl
{
    public class FileWatcherArgs
    {
        public FileWatcherArgs(string path, bool isFile, FileSystemEventArgs e)
        {
            Path = path;
            IsFile = isFile;
            Data = e;
        }

        public string Path { get; set; }
        public bool IsFile { get; set; }
        public FileSystemEventArgs Data { get; set; }
    }
}
