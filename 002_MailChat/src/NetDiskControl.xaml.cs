/*
 * Provides the settings and status panel of a WPF user control that keeps a local folder in sync
 * with a network disk. The control drives the work through a single NetDiskController, which it
 * creates on first initialisation: starting, stopping, watching the local folder, recording
 * changes and checking the remote side. The shared MCNetDiskSetting.Instance singleton holds the
 * persisted choices: local path, check intervals, how remote deletions are handled, and whether
 * all remote folders are synced. Button, combo box and text block handlers write those settings or
 * forward to the controller. Results from background threads reach the UI only through
 * Dispatcher.BeginInvoke, and log lines are inserted newest-first into lvOperation.
 */
using MailChatControl;
using MailTalk;
using SydaRix;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shell;
using static System.Net.Mime.MediaTypeNames;

namespace MailChat
{
    /// <summary>
    /// Interaction logic for NetDiskControl.xaml
    /// </summary>



    public partial class NetDiskControl : UserControlMC
    {

        /// <summary>
        /// Shell file-operation values. A wFunc of 3 selects delete, FOF_ALLOWUNDO sends deleted
        /// items to the Windows Recycle Bin, and FOF_NOCONFIRMATION suppresses the shell's
        /// confirmation prompt.
        /// </summary>
        public const int FO_DELETE = 3;
        public const int FOF_ALLOWUNDO = 0x40;
        public const int FOF_NOCONFIRMATION = 0x0010;

        /// <summary>
        /// Windows shell call that returns zero on success. With CharSet.Auto it matches the
        /// struct's string marshalling, so both resolve to the same character width.
        /// </summary>
        [DllImport("Shell32.dll", CharSet = CharSet.Auto)]
        public static extern int SHFileOperation(ref SHFILEOPSTRUCT FileOp);//删除文件方法
        /// <summary>
        /// Managed mirror of the native SHFILEOPSTRUCT; field order must match the native layout.
        /// pFrom and pTo hold path lists in which each path ends with a null character and the list
        /// ends with an extra null, so a single path needs "\0" appended.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Auto)]
        public struct SHFILEOPSTRUCT
        {
            public IntPtr hwnd;
            [MarshalAs(UnmanagedType.U4)]
            public int wFunc;
            public string pFrom;
            public string pTo;
            public short fFlags;
            [MarshalAs(UnmanagedType.Bool)]
            public bool fAnyOperationsAborted;
            public IntPtr hNameMappings;
            public string lpszProgressTitle;
        }
        public NetDiskControl() {
            InitializeComponent();
        }


        /// <summary>
        /// Guards Init so that the controller, the settings event subscription and the combo box
        /// items are created exactly once. Without it, the Loaded event and the public Start method
        /// could both build them.
        /// </summary>
        private bool IS_INITED = false;

        private string RF_Path;
        private string RecycleBinName;
        private string RecycleBinPath;
        NetDiskController myController;
        int CheckingRemoteTimer = 0;
        int CheckingUploadTimer = 0;
        /// <summary>
        /// Sums every file under the recycle folder recursively. If RecycleBinPath is still null,
        /// GetDirectorySize reports 0. "N0" adds group separators, for example 1234567 shows as
        /// "1,234,567" under an English culture.
        /// </summary>
        private void InitCacheSize()
        {
            tbCacheSize.Text = "回收文件夹：" + GetDirectorySize(RecycleBinPath).ToString("N0") + "字节";
        }
        /// <summary>
        /// Must run before InitCacheSize, which reads RecycleBinPath. GetFileName keeps only the
        /// last path segment, so "D:\Disk\Recycle" gives "Recycle".
        /// </summary>
        private void InitCacheDirectory()
        {
            RecycleBinPath = myController.RecycleBinPath;
            RecycleBinName = System.IO.Path.GetFileName(RecycleBinPath);
        }
        /// <summary>
        /// Called again after the local folder is changed, so the text box shows the newly saved
        /// path.
        /// </summary>
        private void InitLocalFileData()
        {
            RF_Path = MCNetDiskSetting.Instance.LocalPath;
            tbLocalPath.Text = RF_Path;
        }
        /// <summary>
        /// Any settings property change redraws the remote selection summary from the m_isAll and
        /// m_paths fields, not from the settings object.
        /// </summary>
        private void NetDiskSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ShowSelectedRemotePathInfo(m_isAll, m_paths);
        }
        /// <summary>
        /// 检查间隔（秒）的选项
        /// </summary>
        private static readonly int[] CHECK_SECONDS = { 5, 10, 30, 60, 300, 1800, 3600 };
        /// <summary>
        /// Builds labels in CHECK_SECONDS order, so a combo box index maps straight back to a
        /// seconds value. Values under 60 show as seconds, the rest as whole minutes: 300 gives
        /// "5分钟" and 3600 gives "60分钟". A saved interval that is not in the list makes IndexOf
        /// return -1, which Math.Max clamps to index 0 (5 seconds). Setting SelectedIndex raises
        /// the SelectionChanged handlers, which write the chosen value back, so an unlisted saved
        /// local interval becomes 5.
        /// </summary>
        private void InitComboBox()
        {
            foreach (int inSeconds in CHECK_SECONDS)
            {
                string strText = inSeconds < 60 ? inSeconds + "秒" : inSeconds / 60 + "分钟";
                cbRemoteCheckTime.Items.Add(strText);
                cbLocalCheckTime.Items.Add(strText);
            }
            cbRemoteCheckTime.SelectedIndex = Math.Max(0, Array.IndexOf(CHECK_SECONDS, MCNetDiskSetting.Instance.RemoteCheckInterval));
            cbLocalCheckTime.SelectedIndex = Math.Max(0, Array.IndexOf(CHECK_SECONDS, MCNetDiskSetting.Instance.LocalCheckInterval));
            cbRemoteDelete.SelectedIndex = MCNetDiskSetting.Instance.SyncRemoteDeletedType;
        }

        /// <summary>
        /// Current remote selection. m_paths is the same list instance handed to the selector
        /// window and to the summary display.
        /// </summary>
        private bool m_isAll = false;
        private List<string> m_paths = new List<string>();
        public Dictionary<string, long> Drivers = new Dictionary<string, long>();
        bool FirstRun = true;
        bool Service_Is_Running = false;
        /// <summary>
        /// 选中的网盘文件夹（NetDiskSelectorWindow 显示与更新）
        /// </summary>
        public NetDiskAllPaths AllPaths { get; } = new NetDiskAllPaths();

        /// <summary>
        /// Loaded can fire each time the control re-enters the visual tree. FirstRun limits this
        /// path to one call, and Do_Init adds its own guard.
        /// </summary>
        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (FirstRun)
            {
                FirstRun = false;
                Do_Init();
            }
        }

        public void Do_Init()
        {
            if (!IS_INITED)
            {
                Init();
                IS_INITED = true;
            }
        }
        /// <summary>
        /// The order matters. The controller must exist before InitComboBox, whose SelectionChanged
        /// handler calls SetRemoteCheckInterval on it, and InitCacheDirectory must precede
        /// InitCacheSize. The Log event from the controller is routed into the list view.
        /// </summary>
        private void Init()
        {
            myController = new NetDiskController();
            myController.Log += log => WriteLog(log);
            DataContext = AllPaths;
            MCNetDiskSetting.Instance.PropertyChanged += NetDiskSettings_PropertyChanged;
            InitConfig();
            InitComboBox();
            InitCacheDirectory();
            InitCacheSize();
            InitLocalFileData();
        }
        /// <summary>
        /// A null RecycleBinPath is replaced with "\0", which no real path starts with, so nothing
        /// is ignored before the recycle folder is known.
        /// </summary>
        private bool IsNotIgnore(string path)
        {
            return !path.StartsWith(RecycleBinPath ?? "\0");
        }
        /// <summary>
        /// m_paths is still empty here, so the first summary reflects only the saved SyncAll flag.
        /// </summary>
        private void InitConfig()
        {
            m_isAll = MCNetDiskSetting.Instance.SyncAll;
            ShowSelectedRemotePathInfo(m_isAll, m_paths);
        }




        #region UI交互        
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                Window.GetWindow(this)?.DragMove();
            }
        }
        private void Border_MouseMove(object sender, MouseEventArgs e)
        {
        }
        /// <summary>
        /// Passes -1 to the controller when the list selection is cleared.
        /// </summary>
        private void lvOperation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            myController.SelectedOperation = lvOperation.SelectedIndex;
        }
        #endregion
        #region 临时同步目录和远端同步目录
        /// <summary>
        /// 新的本地文件夹：绝对路径，不在原文件夹之内
        /// </summary>
        private bool CheckLocalPath(string strNewPath)
        {
            // Accepts only a non-blank absolute path that is neither inside the current folder nor
            // the same folder. The equality test ignores case and trailing separators. With a
            // current folder of "D:\Sync": "D:\Sync\A" is rejected, "D:\sync\" is rejected, and
            // "D:\Sync2" is accepted. Appending the separator before the prefix test is what lets
            // "D:\Sync2" pass.
            return !string.IsNullOrWhiteSpace(strNewPath) && System.IO.Path.IsPathRooted(strNewPath)
                && !strNewPath.StartsWith(MCNetDiskSetting.Instance.LocalPath + System.IO.Path.DirectorySeparatorChar)
                && !string.Equals(strNewPath.TrimEnd(System.IO.Path.DirectorySeparatorChar), MCNetDiskSetting.Instance.LocalPath?.TrimEnd(System.IO.Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase);
        }
        private void btnLocalPath_Click(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog fbdDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                fbdDialog.SelectedPath = MCNetDiskSetting.Instance.LocalPath;
                if (fbdDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK || !CheckLocalPath(fbdDialog.SelectedPath))
                {
                    return;
                }
                // The running state is captured before stopping, so the service restarts only if
                // it was running. The folder contents are moved while the service is stopped, and
                // the new path is saved only after the move returns.
                bool blnRunning = Service_Is_Running;
                StopService();
                MoveFolder(MCNetDiskSetting.Instance.LocalPath, fbdDialog.SelectedPath);
                MCNetDiskSetting.Instance.LocalPath = fbdDialog.SelectedPath;
                InitLocalFileData();
                if (blnRunning)
                {
                    StartService();
                }
            }
        }
        /// <summary>
        /// Depth-first move: subfolders first, then files, then the source itself. Directory.Delete
        /// with recursive=false throws if anything is left behind. File.Move throws when a file of
        /// the same name exists at the destination. Any exception propagates to the click handler,
        /// leaving a partial move, the old path still in settings and the service stopped.
        /// </summary>
        private void MoveFolder(string sourcePath, string destPath)
        {
            if (!Directory.Exists(sourcePath))
            {
                return;
            }
            Directory.CreateDirectory(destPath);
            foreach (string strDir in Directory.GetDirectories(sourcePath))
            {
                MoveFolder(strDir, System.IO.Path.Combine(destPath, System.IO.Path.GetFileName(strDir)));
            }
            foreach (string strFile in Directory.GetFiles(sourcePath))
            {
                File.Move(strFile, System.IO.Path.Combine(destPath, System.IO.Path.GetFileName(strFile)));
            }
            Directory.Delete(sourcePath, false);
        }
        private void btnSelectRemotePath_Click(object sender, RoutedEventArgs e)
        {
            // The selector window reports back through UpdateSelectedPath.
            NetDiskSelectorWindow.ShowSelectorWindow(this, m_isAll, m_paths);
        }
        /// <summary>
        /// 选择网盘文件夹后（NetDiskSelectorWindow）
        /// </summary>
        public void UpdateSelectedPath(List<string> paths)
        {
            // The select-all flag comes from GlobalVariables.CommonSettingInfo, not from the
            // selector's arguments.
            ShowSelectedRemotePath(GlobalVariables.CommonSettingInfo.IsSelectAll, paths);
        }
        public void ShowSelectedRemotePath(bool isAll, List<string> paths)
        {
            // Setting SyncAll may raise PropertyChanged, whose handler redraws from the m_isAll
            // and m_paths fields. The call at the end then redraws with the passed list, so that
            // list is what the summary shows. The controller receives its own copy, so later
            // changes to the caller's list do not reach it.
            m_isAll = isAll;
            MCNetDiskSetting.Instance.SyncAll = isAll;
            myController.SyncPaths = new List<string>(paths);
            ShowSelectedRemotePathInfo(isAll, paths);
        }
        private void ShowSelectedRemotePathInfo(bool isAll, List<string> paths)
        {
            AllPaths.IsAll = isAll;
            AllPaths.Paths = paths;
            AllPaths.ItemTitle = AllPaths.GetAllPath();
        }

        

        private void InitDrivers()
        {

        }


        public ArrayList GetLocalPathInfo()
        {

            return null;
        }

        #endregion
        #region 启动或停止

        /// <summary>
        /// Debug.WriteLine is compiled only into builds that define DEBUG.
        /// </summary>
        private void DebugPrint(string log)
        {
            System.Diagnostics.Debug.WriteLine(log);
        }
        private void WriteLog(string log)
        {
            WriteLog(log, false);
        }
        /// <summary>
        /// Joins the parts with a full-width colon and appends the exception message in full-width
        /// brackets. For example, ("上传", "失败", ex) gives "上传：失败（message）". Only calls that pass an
        /// exception also go to the error log.
        /// </summary>
        private void WriteLog(string method, string message, Exception ex = null)
        {
            WriteLog(method + "：" + message + (ex == null ? "" : "（" + ex.Message + "）"), ex != null);
        }
        /// <summary>
        /// BeginInvoke lets callers on controller or timer threads log safely. The timestamp is
        /// read when the UI thread runs the action, not when WriteLog was called. Inserting at
        /// index 0 keeps the newest line at the top.
        /// </summary>
        private void WriteLog(string log, bool toLog, bool toListView = true)
        {
            if (toLog)
            {
                Tools.Log.Error(log);
            }
            if (toListView)
            {
                Dispatcher.BeginInvoke(new Action(() => lvOperation.Items.Insert(0, DateTime.Now.ToString("HH:mm:ss") + "  " + log)));
            }
        }
        /// <summary>
        /// Public entry point that initialises first, so Start works even if the control was never
        /// loaded.
        /// </summary>
        public void Start()
        {
            Do_Init();
            StartService();
        }
        public void Stop()
        {
            StopService();
        }

        private void CreateNetDiskShortCut(string strTargetPath)
        {
          
        }

        private void CheckDirTree(string strPath, MCNetDiskFile path)
        {

        }


        private string GetLocalPath(string strRoot, string strPath)
        {

            return null;
        }

        private void DownloadFiles(List<MCNetDiskFile> files)
        {


        }
        private bool IsFileInDB(string strVirtualPah)
        {
            return true;
        }
        private long GetLocalDBTime(string strVirtualPah)
        {
            return 0;

        }
        private void SetLocalDBTime(string strVirtualPah, long ts)
        {
        

        }
      
        private void SaveDB()
        {

            
        }
        private void baseDownloadFile(MCNetDiskFile f, bool doCheck)
        {

           
        }
        private void DownloadFiles(List<MCNetDiskFile> files, bool doCheck) {

        }



        private void StartFolderWatcher()
        {
            myController.StartFolderWatcher();
        }
        private void StopFolderWatcher()
        {
            myController.StopFolderWatcher();
        }

        /// <summary>
        /// Drops events under the recycle folder. The watcher's change type is converted to
        /// NetDiskChangedType by matching its name through Enum.Parse, which throws
        /// ArgumentException for a name with no matching member.
        /// </summary>
        private void localPathChanged(object sender, FileWatcherArgs data)
        {
            if (IsNotIgnore(data.Path))
            {
                MarkChanged(data.IsFile, data.Path, (NetDiskChangedType)Enum.Parse(typeof(NetDiskChangedType), data.Data.ChangeType.ToString()));
            }
        }

        FileWatcherThread fileWatcherThread;

        object M_NetDiskChangedItem_Lock = new object();        
        List<NetDiskChangeTask> M_NetDiskChangedTasks = new List<NetDiskChangeTask>();        
        private void MarkChanged(bool isFile, string path, NetDiskChangedType changeType)
        {
            myController.MarkChanged(isFile, path, changeType);
        }
        private void MarkChanged(bool isFile, string path, string oldPath, NetDiskChangedType changeType, int onlyType)
        {
        }
        private void MarkChanged(bool isFile, string path, string oldPath, NetDiskChangedType changeType, int onlyType, DateTime time) {

           
            
        }


        private void ProcessTask(NetDiskChangeTask task)
        {
            myController.ProcessTask(task);
        }
        private int GetType(string path)
        {
            return 0;
        }
     
        private object M_IgnoreDeleteAction_Locker = new object();
        private Dictionary<string, DateTime> M_IgnoreDeleteAction = new Dictionary<string, DateTime>();

        #endregion
        #region UI交互

    
        /// <summary>
        /// Toggles on Service_Is_Running, which is only updated on the UI thread.
        /// </summary>
        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            if (Service_Is_Running)
            {
                StopService();
            }
            else
            {
                StartService();
            }
        }


        object M_ND_Root_Locker= new object();
        MailChatControl.ND_Item M_ND_Root_Information = null;
        private void ClearLockerData()
        {
          
        }
        private bool CheckFileInTaskQueue(string virthalPath)
        {
            return true;
        }

        /// <summary>
        /// Reports the running flag, not an actual count of upload tasks.
        /// </summary>
        public bool HasUploadTask()
        {
            return Service_Is_Running;
        }

        /// <summary>
        /// Stops folder watching only and leaves the rest of the controller running.
        /// </summary>
        private void StopPartService()
        {
            StopFolderWatcher();
        }

        /// <summary>
        /// Runs synchronously on the caller's thread. The flag and button label are reset whatever
        /// the controller's Stop did.
        /// </summary>
        private void StopService()
        {
            myController.Stop();
            Service_Is_Running = false;
            btnStop.Content = "开始同步";
        }

        /// <summary>
        /// 在后台开始同步（网盘用户检查、首次同步、监视本地文件夹与定时检查网盘）
        /// </summary>
        private void StartService()
        {
            // The button stays disabled until the controller finishes starting, which blocks
            // double starts. myController.Start runs on a background thread so the UI stays
            // responsive. IsBackground lets the process exit while it runs. The result is applied
            // on the UI thread, and a false result leaves the service marked as stopped with the
            // button offering to start again.
            btnStop.IsEnabled = false;
            new Thread(() =>
            {
                bool blnStarted = myController.Start();
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    Service_Is_Running = blnStarted;
                    btnStop.Content = blnStarted ? "停止同步" : "开始同步";
                    btnStop.IsEnabled = true;
                }));
            }) { IsBackground = true }.Start();
        }

        System.Timers.Timer checkingTimer;

        long TempFSTimeDifference=0;
        private void CheckingTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so this path runs off
            // the UI thread.
            CheckRemoteFiles();
        }


        private List<MCNetDiskResult> GetFileTree()
        {
            return myController.GetFileTree();
        }
        private void CheckRemoteFiles()
        {
            myController.CheckRemoteFiles();
        }

        public long GetFileSize(string path)
        {
            // A missing file counts as 0 bytes, so files removed during a directory scan do not
            // throw here.
            return File.Exists(path) ? new FileInfo(path).Length : 0;

        }
        public long GetDirectorySize(string dirPath)
        {
            // Sums every file in all subfolders; two files of 100 and 250 bytes give 350. GetFiles
            // throws if any subfolder cannot be read, and a missing folder gives 0.
            return Directory.Exists(dirPath) ? Directory.GetFiles(dirPath, "*", SearchOption.AllDirectories).Sum(strFile => GetFileSize(strFile)) : 0;
        }

        private void syncDirectoryToRemote(string d)
        {
            myController.SyncDirectoryToRemote(d);
        }


        private void syncDirectoryToRemote(List<string> listPaths)
        {
            
        }


        List<string> WaitingCreateFiles = new List<string>();
        List<string> WaitingUpdateFiles = new List<string>();
        List<string> WaitingDeleteFiles = new List<string>();

        List<string> IgnoredUploadFiles = new List<string>();
        List<string> IgnoredUploadFolders = new List<string>();
        private void uploadFiles(List<string> listAllFiles)
        {
           
        }
        private void uploadFiles(List<MCNetDiskFile> listAllFiles)
        {
        }
        private void uploadFiles(List<MCNetDiskFile> listAllFiles, bool doCheck)
        {

           
        }

        AutoResetEvent mUploadEvent = new AutoResetEvent(false);
        int mUploadCount = 4;
        private void baseUploadFile(MCNetDiskFile file, bool doCheck)
        {
          

        }


        private string getBackupFileName(string strPath, int index = 0)
        {
            return null;
        }


        public bool uploadFile(string Url, string strFilePath, string cookies)
        {

            return true;
        }
        private string GetChunkHash(byte[] blob)
        {
            return null;
        }
        private Dictionary<string, string> GetRemoteFileChunksInfo(string filePath, string partOneHash, long fileLength, int chunks_count)
        {
            return null;
        }


        bool IsOnUploading = false;

        private void WebClient_UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
        {

        }
        public JObject baseUploadFile(string hostUrl, string filePath, NameValueCollection cookie, Encoding encoding, FileStream fs)
        {

            return null;

        }

        public JObject baseUploadFile_Smallfile(string url, string strFile, NameValueCollection data, Encoding encoding, FileStream fs)
        {

            return null;
        }



        public bool HttpDownload(string url, string path, out Exception hasEx)
        {
            hasEx = null;
            return true;
        }
        string New_GetDirectoryVirtualPath(string path)
        {
            return null;
        }

        string New_GetFileVirtualPath(string path)
        {
            return null;
        }
        string New_GetFilePath(string virtualPath)
        {
            return null;
        }

        private void cbRemoteCheckTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The null check skips calls before Init creates the controller. The index maps into
            // CHECK_SECONDS, so index 3 sets 60 seconds.
            if (myController != null && cbRemoteCheckTime.SelectedIndex >= 0)
            {
                myController.SetRemoteCheckInterval(CHECK_SECONDS[cbRemoteCheckTime.SelectedIndex]);
            }

        }
        private void cbLocalCheckTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Writes only to settings, so no controller is required.
            if (cbLocalCheckTime.SelectedIndex >= 0)
            {
                MCNetDiskSetting.Instance.LocalCheckInterval = CHECK_SECONDS[cbLocalCheckTime.SelectedIndex];
            }

        }
        private void tbLocalPath_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the path text box opens the same folder dialog as the button.
            btnLocalPath_Click(sender, e);

        }
        private void DeleteFile(string file) {
            
        }
        private void MoveFolderToRecycleBin(string sourcePath, string destPath)
        {

        }

        private void MoveFileToRecycleBin(string sourceFile, string destFile) {
              
        }
        private void DeleteFileToRecyclebin(string file, bool showConfirmDialog = false) {



        }


        private void cbRemoteDelete_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cbRemoteDelete.SelectedIndex >= 0)
            {
                // The combo box index itself is stored as the deletion mode, and InitComboBox
                // reads it back as an index.
                MCNetDiskSetting.Instance.SyncRemoteDeletedType = cbRemoteDelete.SelectedIndex;
            }
        }
        private void btnClearCache_Click(object sender, RoutedEventArgs e)
        {
            // The recursive delete throws if any file inside is in use. The size label is
            // refreshed afterwards.
            if (Directory.Exists(RecycleBinPath))
            {
                Directory.Delete(RecycleBinPath, true);
            }
            InitCacheSize();

        }
        private void btnShowCache_Click(object sender, RoutedEventArgs e) {
            // Creating the folder first, which does nothing if it already exists, gives the shell
            // a real folder to open.
            Directory.CreateDirectory(RecycleBinPath);
            System.Diagnostics.Process.Start(RecycleBinPath);
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Open35Cloud();
        }

        private void TextBlock_MouseLeftButtonDown2(object sender, MouseButtonEventArgs e)
        {
            Open35Desktop();
        }

        /// <summary>
        /// 自动登录后打开网页网盘
        /// </summary>
        private void Open35Cloud()
        {
            // The as cast yields null for any other result type, which is treated like failure.
            // The server's message is logged only when a result object exists.
            MCServerResult<string> mcsrUrl = MCServer.Instance.GetAutoLoginUrl(myController.Mail) as MCServerResult<string>;
            if (mcsrUrl != null && mcsrUrl.isSucceed)
            {
                System.Diagnostics.Process.Start(mcsrUrl.obj);
            }
            else
            {
                WriteLog("打开网页网盘失败" + (mcsrUrl == null ? "" : "：" + mcsrUrl.msg));
            }
        }
        /// <summary>
        /// 打开本地同步文件夹
        /// </summary>
        private void Open35Desktop()
        {
            // Creates the sync folder if needed and opens it in the shell.
            Directory.CreateDirectory(MCNetDiskSetting.Instance.LocalPath);
            System.Diagnostics.Process.Start(MCNetDiskSetting.Instance.LocalPath);
        }

        private void showProcessingInfo(bool isUpload, string path, double percent)
        {
           
        }
        private void TextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking this text block opens the remote folder selector, like the button.
            btnSelectRemotePath_Click(sender, e);
        }
        #endregion
    }
}
