using MailChatControl;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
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

        public const int FO_DELETE = 3;
        public const int FOF_ALLOWUNDO = 0x40;
        public const int FOF_NOCONFIRMATION = 0x0010;

        [DllImport("Shell32.dll", CharSet = CharSet.Auto)]
        public static extern int SHFileOperation(ref SHFILEOPSTRUCT FileOp);//删除文件方法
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
        }


        private bool IS_INITED = false;

        private string RF_Path;
        private string RecycleBinName;
        private string RecycleBinPath;
        NetDiskController myController;
        int CheckingRemoteTimer = 0;
        int CheckingUploadTimer = 0;
        private void InitCacheSize()
        {
        }
        private void InitCacheDirectory()
        {

        }
        private void InitLocalFileData()
        {

        }
        private void NetDiskSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }
        private void InitComboBox()
        {

        }

        private bool m_isAll = false;
        private List<string> m_paths = new List<string>();
        public Dictionary<string, long> Drivers = new Dictionary<string, long>();
        bool FirstRun = true;
        bool Service_Is_Running = false;
        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {

           
        }

        public void Do_Init()
        {
        }
        private void Init()
        {
        }
        private bool IsNotIgnore(string path)
        {
            return true;
        }
        private void InitConfig()
        {
        }




        #region UI交互        
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }
        private void Border_MouseMove(object sender, MouseEventArgs e)
        {
        }
        private void lvOperation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        #endregion
        #region 临时同步目录和远端同步目录
        private bool CheckLocalPath(string strNewPath)
        {
            return true;
        }
        private void btnLocalPath_Click(object sender, RoutedEventArgs e)
        {

        }
        private void MoveFolder(string sourcePath, string destPath)
        {

        }
        private void btnSelectRemotePath_Click(object sender, RoutedEventArgs e)
        {
        }
        public void ShowSelectedRemotePath(bool isAll, List<string> paths)
        {
        }
        private void ShowSelectedRemotePathInfo(bool isAll, List<string> paths)
        {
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

        private void DebugPrint(string log)
        {
        }
        private void WriteLog(string log)
        {
        }
        private void WriteLog(string method, string message, Exception ex = null)
        {

        }
        private void WriteLog(string log, bool toLog, bool toListView = true)
        {
        }
        public void Start()
        {
        }
        public void Stop()
        {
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
        
        }
        private void StopFolderWatcher()
        {

        }

        private void localPathChanged(object sender, FileWatcherArgs data)
        {
        }

        FileWatcherThread fileWatcherThread;

        object M_NetDiskChangedItem_Lock = new object();        
        List<NetDiskChangeTask> M_NetDiskChangedTasks = new List<NetDiskChangeTask>();        
        private void MarkChanged(bool isFile, string path, NetDiskChangedType changeType)
        {
        }
        private void MarkChanged(bool isFile, string path, string oldPath, NetDiskChangedType changeType, int onlyType)
        {
        }
        private void MarkChanged(bool isFile, string path, string oldPath, NetDiskChangedType changeType, int onlyType, DateTime time) {

           
            
        }


        private void ProcessTask(NetDiskChangeTask task)
        {

        }
        private int GetType(string path)
        {
            return 0;
        }
     
        private object M_IgnoreDeleteAction_Locker = new object();
        private Dictionary<string, DateTime> M_IgnoreDeleteAction = new Dictionary<string, DateTime>();

        #endregion
        #region UI交互

    
        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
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

        public bool HasUploadTask()
        {
            return true;
        }

        private void StopPartService()
        {


        }

        private void StopService()
        {
          
        }

        private void StartService()
        {
 
        }

        System.Timers.Timer checkingTimer;

        long TempFSTimeDifference=0;
        private void CheckingTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
         
        }


        private List<MCNetDiskResult> GetFileTree()
        {
            return null;
        }
        private void CheckRemoteFiles()
        {
        }

        public long GetFileSize(string path)
        {
            return 0;

        }
        public long GetDirectorySize(string dirPath)
        {
            return 0;
        }

        private void syncDirectoryToRemote(string d)
        {
               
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
           

        }
        private void cbLocalCheckTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           

        }
        private void tbLocalPath_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
           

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
         
        }
        private void btnClearCache_Click(object sender, RoutedEventArgs e)
        {
          

        }
        private void btnShowCache_Click(object sender, RoutedEventArgs e) {
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void TextBlock_MouseLeftButtonDown2(object sender, MouseButtonEventArgs e)
        {
        }

        private void Open35Cloud()
        {
        
        }
        private void Open35Desktop()
        {

        }

        private void showProcessingInfo(bool isUpload, string path, double percent)
        {
           
        }
        private void TextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion
    }
}
