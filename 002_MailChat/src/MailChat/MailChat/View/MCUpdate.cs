/*
 * Checks the server for a newer client, downloads the installer, and starts it once its MD5
 * matches the one the server sent. StartUpdate runs CheckUpdate on a worker thread and, when an
 * update exists and the user has not chosen "later", sets Update and Forced on the UI thread and
 * starts DownloadEXE on yet another thread. DownloadEXE polls the progress that HroOut_Changed
 * copies from HroOut, then either hands over to a running copy of the same executable or calls
 * Setup, which closes every window and the tray icon when the installer starts. The "later" choice
 * lives in the global parameter store, not in a field, so it survives restarts.
 */
using MailChatControl;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Threading;

namespace MailChatControl
{
    /// <summary>
    /// 更新
    /// </summary>
    public partial class MCUpdate : NotifyPropertyClass
    {
        #region 实例
        private static MCUpdate mInstance;
        private static object mInstanceLockObject = new object();
        /// <summary>
        /// 实例
        /// </summary>
        public static MCUpdate Instance
        {
            get
            {
                // The lock makes concurrent first calls create only one instance.
                lock (mInstanceLockObject)
                {
                    if (mInstance == null)
                    {
                        mInstance = new MCUpdate();
                    }
                }
                return mInstance;
            }
        }
        #endregion

        #region 私有属性
        /// <summary>
        /// 是否成功
        /// </summary>
        private bool mSucceed;
        /// <summary>
        /// 是否正在加载
        /// </summary>
        private bool mIsLoading;
        /// <summary>
        /// 是否更新
        /// </summary>
        private bool mUpdate;
        /// <summary>
        /// 提示
        /// </summary>
        private string mHint;
        /// <summary>
        /// 是否强制
        /// </summary>
        private bool mForced;
        /// <summary>
        /// 日志
        /// </summary>
        private string mLog;
        /// <summary>
        /// URL
        /// </summary>
        private string mUrl;
        /// <summary>
        /// 类型
        /// </summary>
        private string mType;
        /// <summary>
        /// 渠道
        /// </summary>
        private string mChannel;
        /// <summary>
        /// MD5
        /// </summary>
        private string mMD5;
        /// <summary>
        /// 版本
        /// </summary>
        private Version mVersion;
        /// <summary>
        /// 是否正在下载
        /// </summary>
        private bool mIsDownloading;
        /// <summary>
        /// 下载进度
        /// </summary>
        private int mDownloadProgress;
        /// <summary>
        /// 是否下载成功
        /// </summary>
        private bool mDownloadSucceed;
        /// <summary>
        /// 下载安装程序路径
        /// </summary>
        private string mDownloadSetupPath;
        /// <summary>
        /// 下载失败提示
        /// </summary>
        private string mDownloadFailureHint;
        /// <summary>
        /// 下载进度
        /// </summary>
        private Tools.HttpRequestOut mHroOut = new Tools.HttpRequestOut();
        #endregion

        #region Succeed
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Succeed
        {
            get
            {
                return this.mSucceed;
            }
            set
            {
                this.mSucceed = value;
                this.RaisePropertyChanged();
            }
        }
        #endregion

        #region IsLoading
        /// <summary>
        /// 是否正在加载
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return this.mIsLoading;
            }
            set
            {
                this.mIsLoading = value;
                this.RaisePropertyChanged();
            }
        }
        #endregion

        #region Update
        /// <summary>
        /// 是否更新
        /// </summary>
        public bool Update
        {
            get
            {
                return this.mUpdate;
            }
            set
            {
                this.mUpdate = value;

                // Clearing Update also clears the stored "later" choice, so a new update found
                // later is not skipped because of an old answer.
                if (this.mUpdate == false)
                {
                    this.SettingLaterOn = false;
                }

                this.RaisePropertyChanged();
            }
        }
        #endregion

        #region LaterOn
        /// <summary>
        /// 是否稍后升级
        /// </summary>
        public bool LaterOn
        {
            get
            {
                // Reads the stored setting on every call; the SettingLaterOn setter raises the
                // change for this name, because LaterOn has no setter of its own.
                return this.SettingLaterOn;
            }
        }
        #endregion

        #region Hint
        /// <summary>
        /// 提示
        /// </summary>
        public string Hint
        {
            get
            {
                return this.mHint;
            }
            set
            {
                this.mHint = value;
                this.RaisePropertyChanged();
            }
        }
        #endregion

        #region Forced
        /// <summary>
        /// 是否强制
        /// </summary>
        public bool Forced
        {
            get
            {
                return this.mForced;
            }
            set
            {
                this.mForced = value;
                this.RaisePropertyChanged();
            }
        }
        #endregion

        #region Log
        /// <summary>
        /// 日志
        /// </summary>
        public string Log
        {
            get
            {
                return this.mLog;
            }
            set
            {
                this.mLog = value;
                this.RaisePropertyChanged();
            }
        }
        #endregion

        #region Url
        /// <summary>
        /// Url
        /// </summary>
        public string Url
        {
            get
            {
                return this.mUrl;
            }
            set
            {
                this.mUrl = value;
                this.RaisePropertyChanged();
            }
        }
        #endregion

        #region Type
        /// <summary>
        /// 类型
        /// </summary>
        public string Type
        {
            get
            {
                return this.mType;
            }
            set
            {
                this.mType = value;
                this.RaisePropertyChanged();
            }
        }
        #endregion

        #region Channel
        /// <summary>
        /// 渠道
        /// </summary>
        public string Channel
        {
            get
            {
                return this.mChannel;
            }
            set
            {
                this.mChannel = value;
                this.RaisePropertyChanged();
            }
        }
        #endregion

        #region MD5
        /// <summary>
        /// MD5
        /// </summary>
        public string MD5
        {
            get
            {
                return this.mMD5;
            }
            set
            {
                this.mMD5 = value;
                this.RaisePropertyChanged();
            }
        }
        #endregion

        #region Version
        /// <summary>
        /// 版本
        /// </summary>
        public Version Version
        {
            get
            {
                return this.mVersion;
            }
            set
            {
                this.mVersion = value;
                this.RaisePropertyChanged();
            }
        }
        #endregion

        #region StartUpdate
        /// <summary>
        /// 开始更新
        /// </summary>
        public void StartUpdate()
        {
            // The new thread only calls the overload below, which starts another thread, so the
            // caller is never blocked.
            new Thread(delegate () { this.StartUpdate(false); }).Start();
        }

        /// <summary>
        /// 开始更新
        /// </summary>
        public void StartUpdate(bool blnWait)
        {
            new Thread
            (
                delegate ()
                {
                    if (blnWait == true)
                    {
                        // With blnWait the check starts two seconds later.
                        Thread.Sleep(2000);
                    }
                    // Blocks this worker thread until the server answers; CheckUpdate raises its
                    // property changes from here, off the UI thread.
                    this.CheckUpdate();

                    if (this.Update == true
                    && this.SettingLaterOn == false)
                    {
                        // Properties the UI binds to are set through the dispatcher; Forced = true
                        // is what keeps the polling loop in DownloadEXE running.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke
                        (
                            new Action
                            (
                                delegate ()
                                {
                                    this.Update = true;
                                    this.Forced = true;
                                    new Thread(this.DownloadEXE).Start();
                                }
                            )
                        );
                    }
                    else
                    {
                        // When there is no update, or the user asked for later, all three flags
                        // are cleared, and the stored "later" choice is cleared with them.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke
                        (
                            new Action
                            (
                                delegate ()
                                {
                                    this.SettingLaterOn = false;
                                    this.Update = false;
                                    this.Forced = false;
                                }
                            )
                        );
                    }
                }
            ).Start();
        }
        #endregion

        #region CheckUpdate
        /// <summary>
        /// 检查更新：服务器对当前版本的回答填入更新信息，返回是否有更新
        /// </summary>
        public bool CheckUpdate()
        {
            // IsLoading is true only while the server call runs.
            this.IsLoading = true;
            MCServerResult<JObject> mcsrResult = MCServer.Instance.AppUpdate();
            this.Succeed = mcsrResult.isSucceed;
            // On failure the earlier values are kept, so the return value is the Update from the
            // last successful check, or false if none has succeeded yet.
            if (this.Succeed == true)
            {
                this.Forced = (bool)mcsrResult.obj["force"];
                // System.Version needs at least major.minor: "2.1.0" parses, while a bare "2"
                // throws ArgumentException.
                this.Version = new Version((string)mcsrResult.obj["version_code"]);
                this.Url = (string)mcsrResult.obj["url"];
                this.Log = (string)mcsrResult.obj["description"];
                this.Channel = (string)mcsrResult.obj["platform"];
                this.Type = (string)mcsrResult.obj["abi"];
                this.MD5 = (string)mcsrResult.obj["md5"];
                // Update is set last, so its setter sees the other fields already filled.
                this.Update = (bool)mcsrResult.obj["update"];
            }
            this.IsLoading = false;
            return this.Update;
        }
        #endregion

        #region SettingLaterOn
        /// <summary>
        /// 设置：稍后升级
        /// </summary>
        public bool SettingLaterOn
        {
            get
            {
                // The key has no account prefix, so the choice is shared by every account on this
                // machine.
                return ParameterHandle.GetParameterBool("UpdateLaterOn");
            }
            set
            {
                ParameterHandle.SetParameter("UpdateLaterOn", value);
                // Raises the change for LaterOn, since that is the name bound to this value.
                this.RaisePropertyChanged("LaterOn");
            }
        }
        #endregion

        #region HroOut
        /// <summary>
        /// 下载进度（UpdateDownload 写入）
        /// </summary>
        public Tools.HttpRequestOut HroOut
        {
            get
            {
                return this.mHroOut;
            }
        }
        #endregion

        #region UmengSDK
        /// <summary>
        /// 统计
        /// </summary>
        private global::MailChat.UMengHelper.UmengSdk UmengSDK
        {
            get
            {
                return global::MailChat.UMengHelper.UmengSdk.Instance;
            }
        }
        #endregion

        #region 是否正在下载
        /// <summary>
        /// 是否正在下载
        /// </summary>
        public bool IsDownloading
        {
            get
            {
                return this.mIsDownloading;
            }
            set
            {
                this.mIsDownloading = value;
                this.RaisePropertyChanged();
            }
        }
        #endregion

        #region 下载进度
        /// <summary>
        /// 下载进度
        /// </summary>
        public int DownloadProgress
        {
            get
            {
                return this.mDownloadProgress;
            }
            set
            {
                this.mDownloadProgress = value;
                this.RaisePropertyChanged();
            }
        }
        #endregion

        #region 是否下载成功
        /// <summary>
        /// 是否下载成功
        /// </summary>
        public bool DownloadSucceed
        {
            get
            {
                return this.mDownloadSucceed;
            }
            set
            {
                this.mDownloadSucceed = value;
                this.RaisePropertyChanged();
            }
        }
        #endregion

        #region 下载安装程序路径
        /// <summary>
        /// 下载安装程序路径
        /// </summary>
        public string DownloadSetupPath
        {
            get
            {
                return this.mDownloadSetupPath;
            }
            set
            {
                this.mDownloadSetupPath = value;
                this.RaisePropertyChanged();
            }
        }
        #endregion

        #region 下载失败提示
        /// <summary>
        /// 下载失败提示
        /// </summary>
        public string DownloadFailureHint
        {
            get
            {
                return this.mDownloadFailureHint;
            }
            set
            {
                this.mDownloadFailureHint = value;
                this.RaisePropertyChanged();
            }
        }

        #endregion

        #region DownloadEXE
        /// <summary>
        /// 下载EXE文件
        /// </summary>
        public void DownloadEXE()
        {
            UpdateDownload ulAobject;
            string strSavePath;
            string strTempPath;
            bool blIsKilled = false;

            // Invoke waits for the UI thread, so the field is set before the download begins; the
            // field is written directly and raises no property change.
            System.Windows.Application.Current.Dispatcher.Invoke
           (
               delegate ()
               {
                   this.mIsDownloading = true;
               }
           );
            ulAobject = new UpdateDownload(this.Url);
            // A new random upper-case hex name for each download, so runs never reuse one file
            // name.
            ulAobject.FileName = "M" + Guid.NewGuid().ToString("N").ToUpper() + ".exe";
            Monitor.Enter(this.HroOut);
            // Subscribed on every call to DownloadEXE, under a lock on the HroOut object.
            this.HroOut.Changed += HroOut_Changed;
            Monitor.Exit(this.HroOut);
            ulAobject.TimerBegin();

            // Polls once a second until the progress reaches HroOut.MaxValue, or until something
            // else clears Forced.
            while (this.DownloadProgress < this.HroOut.MaxValue && this.Forced == true)
            {
                Thread.Sleep(1 * 1000);
            }
            // Runs only when Forced was cleared before the download finished.
            if (this.Forced == false && this.DownloadProgress < this.HroOut.MaxValue)
            {
                strSavePath = ulAobject.Path;
                strTempPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetFileNameWithoutExtension(strSavePath) + System.IO.Path.GetExtension(strSavePath));
                if (System.IO.File.Exists(strTempPath) == false)
                {
                    // The copy is made only when no file of that name is in the temp folder; only
                    // then does the saved path point at the copy, otherwise it keeps the download
                    // path.
                    System.IO.File.Copy(strSavePath, strTempPath);
                    strSavePath = strTempPath;
                }
                // Uses HKCU\Software\<CompanyName>\<ProductName>, opened writable and created if
                // missing.
                RegistryKey rkAobject = Registry.CurrentUser.OpenSubKey(@"Software\" + System.Windows.Forms.Application.CompanyName + @"\" + System.Windows.Forms.Application.ProductName + @"\", true);
                if (rkAobject == null)
                {
                    rkAobject = Registry.CurrentUser.CreateSubKey(@"Software\" + System.Windows.Forms.Application.CompanyName + @"\" + System.Windows.Forms.Application.ProductName + @"\");
                }
                using (rkAobject)
                {
                    rkAobject.SetValue("downloadfile", strSavePath, RegistryValueKind.String);
                    // Records which version that file belongs to, next to the file path.
                    rkAobject.SetValue("downloadversion", this.Version.ToString(), RegistryValueKind.String);
                    rkAobject.Close();
                }
            }
            // Always the download path, never the temp copy above, so Setup hashes and starts this
            // file.
            this.DownloadSetupPath = ulAobject.Path;
            ulAobject.TimerEnd();
            ulAobject = null;

            try
            {
                foreach (Process pAobject in Process.GetProcesses())
                {
                    // Looks for another process running this same executable, skipping the id kept
                    // in SystemParameter.Instance.ApplicationInstance.
                    if (SystemParameter.Instance.ApplicationInstance != pAobject.Id && string.Equals(pAobject.MainModule.FileName, System.Windows.Forms.Application.ExecutablePath) == true)
                    {
                        pAobject.CloseMainWindow();
                        pAobject.Kill();

                        // After a kill Setup is not called here.
                        blIsKilled = true;
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (blIsKilled == false)
                {
                    Setup();
                }
                System.Windows.Application.Current.Dispatcher.Invoke
                (
                    delegate ()
                    {
                        this.mIsDownloading = false;
                        // Update = false also clears SettingLaterOn through its setter;
                        // SettingLaterOn is then cleared again explicitly.
                        this.Update = false;
                        this.Forced = false;
                        SettingLaterOn = false;
                        ulAobject = null;
                    }
                );

            }
        }

        /// <summary>
        /// HroOut属性改变
        /// </summary>
        /// <param name="sender">发生者</param>
        /// <param name="e">参数</param>
        private void HroOut_Changed(object sender, EventArgs e)
        {
            // Copies the "DL" entry of HroOut into DownloadProgress, which the polling loop in
            // DownloadEXE compares with MaxValue; a value that is not an integer makes int.Parse
            // throw.
            this.DownloadProgress = int.Parse(HroOut["DL"].ToString());
        }

        /// <summary>
        /// 安装
        /// </summary>
        public void Setup()
        {
            Process pAobject = null;
            try
            {
                // The installer starts only when its MD5 equals the one from the server, compared
                // without regard to case; on a mismatch or an exception pAobject stays null.
                if (string.Equals(Tools.Image.GetMD5(this.DownloadSetupPath), this.MD5, StringComparison.OrdinalIgnoreCase))
                {
                    pAobject = Process.Start(this.DownloadSetupPath);
                }
            }
            catch (Exception)
            {
            }

            // Waits one second after the start attempt before acting on its result.
            Thread.Sleep(1000);

            if (pAobject == null)
            {
                // Reached on an MD5 mismatch, a missing file, or a failed start; the application
                // stays open.
                this.DownloadFailureHint = "安装启动失败！请检查磁盘空间大小或杀毒软件或授予安装程序权限！";
            }
            else
            {
                System.Windows.Application.Current.Dispatcher.Invoke
                (
                    delegate ()
                    {
                        // Closes every window of the application on the UI thread so the installer
                        // can replace the program.
                        foreach (System.Windows.Window wObject in System.Windows.Application.Current.Windows)
                        {
                            wObject.Close();
                        }
                    }
                );

                MCNotifyIconHandle.Destroy();

                if (UmengSDK != null)
                {
                    // Statistics are told the application is exiting, after the tray icon is
                    // removed.
                    UmengSDK.OnExit();
                }
            }
        }

        #endregion
    }
}
