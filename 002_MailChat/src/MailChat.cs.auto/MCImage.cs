/*
 * Holds one chat image: its metadata (MD5, name, byte length, width, height), its local and
 * thumbnail paths, and its upload, download and text-recognition states. Setting MD5, Path or a
 * state runs RefreshState and RefreshImagePath, which keep the upload state in step with the path
 * and derive MinImagePath and MaxImagePath. Instances are shared per MD5 through a static
 * dictionary, filled under MailChatCenter.databaseLockObject from database rows or incoming
 * message JSON. Upload() either uploads the local file and its thumbnail to Aliyun OSS or a custom
 * server, or downloads them. Results are written back through ThreadRefreshDatabase, which writes
 * only once Changed is true.
 */
using MailChatControl.Properties;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Media;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Tools;

namespace MailChatControl
{
    /// <summary>
    /// 数据:图片
    /// </summary>
    public class MCImage : MCData
    {
        private String mKey;

        /// <summary>
        /// 占位符
        /// </summary>
        public String Key
        {
            get { return mKey; }
            set { mKey = value; }
        }

        private String mMD5;

        /// <summary>
        /// 大图片MD5
        /// </summary>
        public String MD5
        {
            get { return mMD5; }
            set
            {
                mMD5 = value;
                // Recomputes the recommended paths. With Length above zero and no BreviaryPath,
                // RefreshImagePath can query OSS over the network for the original.
                RefreshImagePath();
            }
        }

        private String mName;

        /// <summary>
        /// 大图片名字
        /// </summary>
        public String Name
        {
            get { return mName; }
            set { mName = value; }
        }

        private Int64 mLength;

        /// <summary>
        /// 大图片大小/字节
        /// </summary>
        public Int64 Length
        {
            get { return mLength; }
            set { mLength = value; }
        }

        private Int32 mWidth;

        /// <summary>
        /// 大图片宽度
        /// </summary>
        public Int32 Width
        {
            get { return mWidth; }
            set { mWidth = value; }
        }

        private Int32 mHeight;

        /// <summary>
        /// 大图片高度
        /// </summary>
        public Int32 Height
        {
            get { return mHeight; }
            set { mHeight = value; }
        }

        private String mPath;

        /// <summary>
        /// 大图片访问路径
        /// </summary>
        public String Path
        {
            get { return mPath; }
            set
            {
                // The upload state is checked against the new path first, then the recommended
                // paths are recomputed from both.
                mPath = value;
                RefreshState();
                RefreshImagePath();
            }
        }

        private String mBreviaryPath;

        /// <summary>
        /// 图片略略缩图访问路径
        /// </summary>
        public String BreviaryPath
        {
            get { return mBreviaryPath; }
            set { mBreviaryPath = value; }
        }

        /// <summary>
        /// Read-only from outside; only CreateLoading assigns it.
        /// </summary>
        private String mLoadingPath;

        /// <summary>
        /// 图片加载访问路径
        /// </summary>
        public String LoadingPath
        {
            get { return mLoadingPath; }
        }

        private MCImageUploadState mUploadState;

        /// <summary>
        /// 大图片上传状态
        /// </summary>
        public MCImageUploadState UploadState
        {
            get { return mUploadState; }
            set
            {
                mUploadState = value;
                // RefreshState can call back into this setter (NULL to READY, or SUCCESS to NULL).
                // The nested call finds nothing further to change, so the recursion stops after
                // one level.
                RefreshState();
            }
        }

        private MCImageBreviaryDownloadState mBreviaryDownloadState;

        /// <summary>
        /// 略略缩图下载状态
        /// </summary>
        public MCImageBreviaryDownloadState BreviaryDownloadState
        {
            get { return mBreviaryDownloadState; }
            set { mBreviaryDownloadState = value; }
        }

        private MCImageDownloadState mDownloadState;

        /// <summary>
        /// 大图片下载状态
        /// </summary>
        public MCImageDownloadState DownloadState
        {
            get { return mDownloadState; }
            set
            {
                mDownloadState = value;
                RefreshState();
            }
        }

        private ImageDscernState mDscernState;

        /// <summary>
        /// 大图片识别状态
        /// </summary>
        public ImageDscernState DscernState
        {
            get { return mDscernState; }
            set
            {
                mDscernState = value;
                RefreshState();
            }
        }

        private String mDscernText;

        /// <summary>
        /// 大图片识别文本
        /// </summary>
        public String DscernText
        {
            get { return mDscernText; }
            set
            {
                mDscernText = value;
                RefreshState();
            }
        }

        private String mError;

        /// <summary>
        /// 错误头
        /// </summary>
        public String Error
        {
            get { return mError; }
            set { mError = value; }
        }

        private Boolean mNeedInited = true;

        /// <summary>
        /// 是否需要初始化
        /// </summary>
        public Boolean NeedInited
        {
            get { return mNeedInited; }
            set { mNeedInited = value; }
        }

        /// <summary>
        /// 数据类型
        /// </summary>
        public ImageType Type
        {
            get { return ImageType.IMAGE; }
        }

        /// <summary>
        /// 图片是否是GIF格式
        /// </summary>
        public Boolean IsGif
        {
            // Evaluated again on every read from the current Path.
            get { return Tools.Image.GetImageFormat(this.Path) == Tools.ImageFormat.GIF; }
        }


        /// <summary>
        /// 图片是否需要略略缩图
        /// </summary>
        public Boolean WantBreviary
        {
            get
            {
                //非GIF在超过阈值的时候才需要略略缩图 GIF时长无限,因此在WPF控件中拼命自动缩小即可
                if (!this.IsGif)
                {
                    // A non-GIF needs a thumbnail only when its width exceeds
                    // MCUnit.MAX_SCREEN_WIDTH. A GIF always reports true.
                    return this.Width > MCUnit.MAX_SCREEN_WIDTH;
                }
                return true;
            }
        }

        /// <summary>
        /// 图像文件是否存在
        /// </summary>
        public Boolean ExistsImageFile
        {
            get { return System.IO.File.Exists(this.Path); }
        }

        /// <summary>
        /// 图像文件是否有
        /// </summary>
        public Boolean HasImageFile
        {
            get
            {
                // Compares the Value fields. A successful upload counts as having the file even
                // when nothing exists at Path.
                if(this.UploadState.Value == MCImageUploadState.SUCCESS.Value)
                {
                    return true;
                }
                return this.ExistsImageFile;
            }
        }

        /// <summary>
        /// Normally assigned by RefreshImagePath and read through ImagePath.
        /// </summary>
        private String  mMinImagePath;

        /// <summary>
        /// 推荐使用的略略缩图路径
        /// </summary>
        public String MinImagePath
        {
            get { return mMinImagePath; }
            set { mMinImagePath = value; }
        }

        private String mMaxImagePath;

        /// <summary>
        /// 推荐使用的大图片路径
        /// </summary>
        public String MaxImagePath
        {
            get { return mMaxImagePath; }
            set { mMaxImagePath = value; }
        }

        private double mWPFWidth = 0;

        /// <summary>
        /// WPF大图宽度
        /// </summary>
        public double WPFWidth
        {
            get { return mWPFWidth; }
            set { mWPFWidth = value; }
        }

        private double mWPFHeight = 0;

        /// <summary>
        /// WPF大图高度
        /// </summary>
        public double WPFHeight
        {
            get { return mWPFHeight; }
            set { mWPFHeight = value; }
        }

        /// <summary>
        /// 大图片上传锁
        /// </summary>
        private Object mUploadImageLockObject = new Object();

        /// <summary>
        /// MD5与图片数据的字典
        /// </summary>
        private static Dictionary<String, MCImage> mMD5MCImage = new Dictionary<String, MCImage>();

        /// <summary>
        /// 刷新推荐使用的图片资源路径
        /// </summary>
        private void RefreshImagePath()
        {
            // Steps run in order, and the first three can end early. An existing BreviaryPath
            // wins: the thumbnail becomes the small image and Path the large one.
            if(this.BreviaryPath != null)
            {
                this.MinImagePath = this.BreviaryPath;
                this.MaxImagePath = this.Path;
                return;
            }
            //上传成功后可能路径会改变,因为有可能用的临时文件上传,上传成功后保存到正式文件
            if (this.Path != null)
            {
                // After a successful upload both recommended paths point to the permanent file
                // named by MD5, because Path may still be the temporary file that was uploaded.
                if (this.UploadState == MCImageUploadState.SUCCESS)
                {
                    this.MinImagePath = MailChatConst.GetImagePath(this.MD5);
                    this.MaxImagePath = MailChatConst.GetImagePath(this.MD5);
                    return;
                }
            }
            // XL paths set here are provisional; the no-file and has-file steps below can
            // overwrite them. The OSS check costs a remote existence query.
            if (this.Length > 0)
            {
                if (this.XLAliyunOSSFileExists)
                {
                    this.MinImagePath = MailChatConst.GetBreviaryXLPath(this.MD5);
                    this.MaxImagePath = MailChatConst.GetImageXLPath(this.MD5);
                }
                else if (this.XLCustomServerFileExists)
                {
                    this.MinImagePath = MailChatConst.GetBreviaryXLPath(this.MD5);
                    this.MaxImagePath = MailChatConst.GetImageXLPath(this.MD5);
                }
            }
            //没有文件
            if ((this.ExistsImageFile == false) && (this.Changed == false))
            {
                // Example: Length 2048, no breviary, file missing, Changed false. The XL paths may
                // be set above, then both are cleared here, so ImagePath falls back to Path.
                this.MinImagePath = null;
                this.MaxImagePath = null;
                return;
            }
            //有文件
            if (this.Path != null && this.MD5 != null)
            {
                // A local file with a known MD5 serves as both the small and the large image.
                this.MinImagePath = this.Path;
                this.MaxImagePath = this.Path;
                return;
            }
        }

        /// <summary>
        /// 刷新状态
        /// </summary>
        private void RefreshState()
        {
            //刷新上传状态
            if (this.UploadState == MCImageUploadState.NULL)
            {
                // A path with state NULL means a local file that has not been uploaded yet.
                if (this.mPath != null)
                {
                    //文件在说明还没上传
                    this.UploadState = MCImageUploadState.READY;
                }
            }
            else if (this.UploadState == MCImageUploadState.SUCCESS)
            {
                // SUCCESS with no path is reset to NULL, the case of a message that came from
                // another device.
                if (this.mPath == null)
                {
                    //无文件但上传成功,说明是其他设备上发过来的消息
                    this.UploadState = MCImageUploadState.NULL;
                }
            }
        }


        #region COMMAND
        /// <summary>
        /// 私有构造函数
        /// </summary>
        public MCImage() : base()
        {
        }

        /// <summary>
        /// 本地的图片文件（待上传）
        /// </summary>
        /// <param name="strImagePath">图片文件路径</param>
        public MCImage(String strImagePath) : base()
        {
            // The using block disposes the System.Drawing image, which releases the file lock
            // FromFile holds, after width and height are read.
            using (System.Drawing.Image imImage = System.Drawing.Image.FromFile(strImagePath))
            {
                this.mWidth = imImage.Width;
                this.mHeight = imImage.Height;
            }
            this.mName = System.IO.Path.GetFileName(strImagePath);
            this.mLength = new FileInfo(strImagePath).Length;
            // MD5 is set before Path. When the Path setter recomputes, MD5 is already non-null, so
            // an existing file gives MinImagePath = MaxImagePath = Path.
            this.MD5 = Tools.Image.GetMD5(strImagePath);
            this.Path = strImagePath;
        }

        /// <summary>
        /// 收到的图片（待下载到 MailChatConst.GetImageXLPath）
        /// </summary>
        public MCImage(String strKey, String strMD5, String strName, Int64 lonLength, Int32 inWidth, Int32 inHeight) : base()
        {
            // This constructor does not go through the MD5 dictionary, so the object is not shared
            // with cached instances. Key3 fills only the name, length and size values that are
            // positive or non-null.
            this.mKey = strKey;
            GetMCImageFromKey3(this, strKey, strMD5, strName, lonLength, inWidth, inHeight);
            this.MD5 = strMD5;
            // Path is the XL location that the download methods later write to.
            this.Path = MailChatConst.GetImageXLPath(strMD5);
        }

        /// <summary>
        /// OSS 上有原图
        /// </summary>
        public Boolean XLAliyunOSSFileExists
        {
            // Short-circuits: the OSS existence query runs only when MCServer allows OSS breviary
            // downloads.
            get { return MCServer.CanDownloadAliyunOSSBreviaryImage() && AliyunOSSHandle.CheckObjectExists(AliyunOSSHandle.DownloadClient, MailChatConst.GetAliyunOSSImageXLKEY(this.MD5)); }
        }

        /// <summary>
        /// 自定义服务器上有原图（没有自定义图片服务器）
        /// </summary>
        public Boolean XLCustomServerFileExists
        {
            get { return false; }
        }

        private double mProgressPercent;

        /// <summary>
        /// 上传或下载完成的比例（1 为完成）
        /// </summary>
        public double ProgressPercent
        {
            get { return mProgressPercent; }
            set
            {
                mProgressPercent = value;
                // Raises the change notification so bound controls update. keProgress is derived
                // from this value but raises no notification of its own.
                OnPropertyChanged("ProgressPercent");
            }
        }

        /// <summary>
        /// 完成的百分数
        /// </summary>
        public int keProgress
        {
            // Truncates rather than rounds: 0.756 gives 75 and 0.999 gives 99.
            get { return (int)(mProgressPercent * 100); }
        }

        /// <summary>
        /// 可查看的本地图片
        /// </summary>
        public String ImagePath
        {
            // Falls back to Path while RefreshImagePath has left MaxImagePath null.
            get { return this.MaxImagePath ?? this.Path; }
        }

        /// <summary>
        /// 本地的图片
        /// </summary>
        public MCPath PathLocal
        {
            // A new MCPath is built on every read from the current ImagePath.
            get { return new MCPath(this.ImagePath); }
        }

        private object mImage;

        /// <summary>
        /// 显示此图片的控件
        /// </summary>
        public MailChat.ImageMC Image
        {
            // The display control is created on first read, bound back to this image, and reused
            // afterwards.
            get { return (MailChat.ImageMC)(mImage ?? (mImage = new MailChat.ImageMC() { Image = this })); }
        }

        /// <summary>
        /// 与云端同步：本地有图片文件时上传原图与略缩图，否则下载略缩图与原图；完成时 ProgressPercent 为 1
        /// </summary>
        public void Upload()
        {
            // The branch is chosen by whether a file exists at Path. The thumbnail is uploaded
            // only after the original upload reports SUCCESS.
            if (this.ExistsImageFile)
            {
                this.UploadImage();
                if (this.UploadState == MCImageUploadState.SUCCESS)
                {
                    this.UploadBreviaryImage();
                }
                // Progress is all or nothing: 1 on success, 0 otherwise, with no intermediate
                // values set here.
                this.ProgressPercent = this.UploadState == MCImageUploadState.SUCCESS ? 1 : 0;
            }
            else
            {
                // DownloadBreviaryImage may start its own thread, so the thumbnail can still be
                // loading when DownloadImage returns and progress is set.
                this.DownloadBreviaryImage();
                this.DownloadImage();
                this.ProgressPercent = this.DownloadState == MCImageDownloadState.SUCCESS ? 1 : 0;
            }
            // Persists the outcome, but only if the instance is marked Changed.
            MCImage.ThreadRefreshDatabase(this);
        }

        /// <summary>
        /// 上传略缩图到阿里云OSS
        /// </summary>
        private void UploadBreviaryImage()
        {
            // Builds a thumbnail from the file at Path and uploads it to the OSS breviary key for
            // this MD5. Wait() blocks until the upload task ends.
            using (System.Drawing.Image imImage = System.Drawing.Image.FromFile(this.Path))
            {
                Tools.UploadObject.UploadFile(MailChatConst.BUCKET_NAME, MailChatConst.GetAliyunOSSBreviaryXLKEY(this.MD5), this.CreateBreviary(imImage)).Wait();
            }
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Free()
        {
            // Delegates to the base Dispose.
            this.Dispose();
        }

        /// <summary>
        /// 收到的消息中的图片（Json：md5、name、length、width、height）
        /// </summary>
        public static MCImage CreateSubscribe(JObject joData)
        {
            // Missing numeric fields become 0, which Key3 then ignores. A missing md5 reaches the
            // dictionary lookup as a null key, which Dictionary rejects with
            // ArgumentNullException. The result is the shared cached instance for that MD5.
            MCImage mciImage = MCImage.GetMCImageFromKey(null, (String)joData["md5"], (String)joData["name"],
                (Int64?)joData["length"] ?? 0, (Int32?)joData["width"] ?? 0, (Int32?)joData["height"] ?? 0);
            // A cached instance with no path is pointed at the XL download location.
            if (String.IsNullOrEmpty(mciImage.Path))
            {
                mciImage.Path = MailChatConst.GetImageXLPath(mciImage.MD5);
            }
            return mciImage;
        }

        /// <summary>
        /// 字典或图片表中 MD5 的图片
        /// </summary>
        public static MCImage GetMCImageFromMD5(String strMD5)
        {
            // The dictionary is read and filled under the database lock, so two callers cannot
            // create two instances for one MD5.
            lock (MailChat.MailChatCenter.databaseLockObject)
            {
                MCImage mciImage;
                if (MCImage.mMD5MCImage.TryGetValue(strMD5, out mciImage) == false)
                {
                    DataRow drRow = MailChat.MailChatCenter.GetMCImageRowFromMD5(strMD5);
                    mciImage = new MCImage();
                    // Only the row's _id is taken here; name, size, paths and states are applied
                    // by callers such as RowToMCImage.
                    mciImage.mKey = drRow == null ? null : Convert.ToString(drRow["_id"]);
                    mciImage.MD5 = strMD5;
                    // Marks the instance Changed so ThreadRefreshDatabase writes it from now on.
                    mciImage.mChanged = true;
                    MCImage.mMD5MCImage[strMD5] = mciImage;
                }
                return mciImage;
            }
        }

        /// <summary>
        /// 副本（不带属性变化的订阅）
        /// </summary>
        public static MCImage GetNewInstance(MCImage mciImage)
        {
            // The copy is built with the six-argument constructor, so it is not in the MD5
            // dictionary and changes to it leave the cached instance alone.
            MCImage mciNew = new MCImage(mciImage.Key, mciImage.MD5, mciImage.Name, mciImage.Length, mciImage.Width, mciImage.Height);
            mciNew.Path = mciImage.Path;
            // Written to the field after Path is set. Whatever RefreshState derived during the
            // Path assignment is replaced by the source's upload state, without running
            // RefreshState again.
            mciNew.mUploadState = mciImage.mUploadState;
            return mciNew;
        }

        public String ToJsonString()
        {
            // Compact JSON. Because GetJsonMessage calls CreateLoading, every call also copies the
            // loading image file.
            return this.GetJsonMessage().ToString(Formatting.None);
        }

        /// <summary>
        /// 图片的 Json（随图片消息发出）
        /// </summary>
        public override String ToString()
        {
            // ToString therefore has the same file-copy side effect as ToJsonString.
            return this.ToJsonString();
        }

        /// <summary>
        /// 下载略略缩图
        /// </summary>
        public void DoDownloadBreviaryImage()
        {
            // Public alias for DownloadBreviaryImage.
            this.DownloadBreviaryImage();
        }

        /// <summary>
        /// 自定义服务器下载略略缩图
        /// </summary>
        public void DownloadCustomServerBreviaryImage()
        {
            //下载略略缩图文件
            bool blnDownloadCustomServerBreviaryImage = Tools.HttpTool.URLDownloadToFile(MailChatConst.GetCustomServerBreviaryXLPath(this.MD5), MailChatConst.GetBreviaryXLPath(this.MD5));
            //文件不存在
            if (blnDownloadCustomServerBreviaryImage == false && System.IO.File.Exists(this.Path))
            {
                //从图片文件创建略略缩图文件
                this.CreateBreviary(System.Drawing.Image.FromFile(this.Path));
            }
            // The thumbnail was downloaded from the custom server, or built from the local file
            // when the download failed and the file exists. BreviaryPath is not assigned here;
            // only the recommended paths are recomputed.
            this.RefreshImagePath();
        }

        /// <summary>
        /// 阿里云OSS下载略略缩图
        /// </summary>
        public void DownloadAliyunOSSBreviaryImage()
        {
            //下载略略缩图文件
            bool blnDownloadAliyunOSSBreviaryImage = Tools.HttpTool.URLDownloadToFile(MailChatConst.GetAliyunOSSBreviaryXLPath(this.MD5), MailChatConst.GetBreviaryXLPath(this.MD5));
            //文件不存在
            if (blnDownloadAliyunOSSBreviaryImage == false && System.IO.File.Exists(this.Path))
            {
                //从图片文件创建略略缩图文件
                this.CreateBreviary(System.Drawing.Image.FromFile(this.Path));
            }
            // Same sequence as the custom-server variant, with the OSS breviary URL as the source
            // and the same local fallback.
            this.RefreshImagePath();
        }

        /// <summary>
        /// 下载略略缩图
        /// </summary>
        public void DownloadBreviaryImage()
        {
            // Acts only while the state is NULL. Once it moves to DOWNLOADING or SUCCESS, later
            // calls return without doing anything.
            if (this.BreviaryDownloadState.Value == MCImageBreviaryDownloadState.NULL.Value)
            {
                // The thumbnail location is derived from Path, so a thumbnail already on disk from
                // an earlier run is reused.
                String strBreviaryPath = Tools.Image.GetBreviaryImagePath(this.Path);
                //略略缩图文件不存在
                if (System.IO.File.Exists(strBreviaryPath) == false)
                {
                    //下载状态 正在下载
                    this.BreviaryDownloadState = MCImageBreviaryDownloadState.DOWNLOADING;
                    //线程:下载略略缩图
                    Thread thread = new Thread(this.doDownloadBreviaryImage);
                    // Start() with no argument passes null as the state parameter.
                    thread.Start();
                }
                else
                {
                    this.BreviaryDownloadState = MCImageBreviaryDownloadState.SUCCESS;
                    // BreviaryPath is set before RefreshImagePath, so the thumbnail becomes
                    // MinImagePath and Path becomes MaxImagePath.
                    this.BreviaryPath = strBreviaryPath;
                    this.RefreshImagePath();
                }
            }
        }

        /// <summary>
        /// 异步下载略略缩图
        /// </summary>
        /// <param name="state">参数</param>
        private void doDownloadBreviaryImage(Object state)
        {
            // Each allowed source is tried in turn. When both are allowed, the OSS download runs
            // after the custom one and writes to the same breviary file.
            if (MCServer.CanDownloadCustomServerBreviaryImage())
            {
                //自定义服务器下载略略缩图
                this.DownloadCustomServerBreviaryImage();
            }
            if (MCServer.CanDownloadAliyunOSSBreviaryImage())
            {
                //阿里云OSS下载略略缩图
                this.DownloadAliyunOSSBreviaryImage();
            }
            // SUCCESS here marks the attempt as finished. It is set whatever the downloads
            // returned.
            this.BreviaryDownloadState = MCImageBreviaryDownloadState.SUCCESS;
            MCImage.ThreadRefreshDatabase(this);
        }

        /// <summary>
        /// 下载全清原图
        /// </summary>
        public void DownloadFullImage()
        {
            // Acts only while the download state is NULL. A missing file is fetched on a new
            // thread by DownloadImage.
            if (this.DownloadState.Value == MCImageDownloadState.NULL.Value)
            {
                //图片文件不存在
                if (System.IO.File.Exists(this.Path) == false)
                {
                    //下载状态 正在下载
                    this.DownloadState = MCImageDownloadState.DOWNLOADING;
                    //线程:下载全清原图
                    Thread thread = new Thread(this.doDownloadFullImage);
                    thread.Start();
                }
                else
                {
                    // Path equal to BreviaryPath means the only local file is the thumbnail, so
                    // the original counts as gone.
                    if (this.Path == this.BreviaryPath)
                    {
                        // A WPF message box shown on whichever thread called this method.
                        MessageBox.Show("原图已被删除！");
                        this.DownloadState = MCImageDownloadState.FAIL;
                    }
                    else
                    {
                        this.DownloadState = MCImageDownloadState.SUCCESS;
                    }
                }
            }
        }

        /// <summary>
        /// 异步线程下载图片
        /// </summary>
        /// <param name="state">参数</param>
        private void doDownloadFullImage(Object state)
        {
            this.DownloadImage();
            MCImage.ThreadRefreshDatabase(this);
        }

        /// <summary>
        /// 尝试下载全清原图
        /// </summary>
        public void TryDownloadFullImage()
        {
            // Synchronous counterpart of DownloadFullImage. It tries OSS and then the custom
            // server on the calling thread, using the existence properties to decide.
            if (this.DownloadState.Value == MCImageDownloadState.NULL.Value)
            {
                //图片文件不存在
                if (System.IO.File.Exists(this.Path) == false)
                {
                    //下载状态 正在下载
                    this.DownloadState = MCImageDownloadState.DOWNLOADING;
                    bool blnDownload = false;

                    //阿里云OSS下载
                    if (this.XLAliyunOSSFileExists)
                    {
                        // The original is written straight to Path.
                        blnDownload = Tools.HttpTool.URLDownloadToFile(MailChatConst.GetAliyunOSSImageXLPath(this.MD5), this.Path);
                        if (blnDownload)
                        {
                            this.DownloadState = MCImageDownloadState.SUCCESS;
                        }
                    }
                    //自定义服务器下载
                    if (!blnDownload && this.XLCustomServerFileExists)
                    {
                        // Reached only when the OSS attempt did not succeed.
                        blnDownload = Tools.HttpTool.URLDownloadToFile(MailChatConst.GetCustomServerImageXLPath(this.MD5), this.Path);
                        if (blnDownload)
                        {
                            this.DownloadState = MCImageDownloadState.SUCCESS;
                        }
                    }

                    //都没下载成！
                    if (!blnDownload)
                    {
                        // FAIL only after every attempt has failed.
                        this.DownloadState = MCImageDownloadState.FAIL;
                    }
                }
                else
                {
                    if (this.Path == this.BreviaryPath)
                    {
                        MessageBox.Show("原图已被删除！");
                        this.DownloadState = MCImageDownloadState.FAIL;
                    }
                    else
                    {
                        this.DownloadState = MCImageDownloadState.SUCCESS;
                    }
                }
            }
        }

        /// <summary>
        /// 自定义服务器下载全清原图
        /// </summary>
        private void DownloadCustomServerFullImage()
        {
            //下载状态 正在下载
            this.DownloadState = MCImageDownloadState.DOWNLOADING;
            //下载远程原图文件
            bool blnDownload = Tools.HttpTool.URLDownloadToFile(MailChatConst.GetCustomServerImageXLPath(this.MD5), this.Path);
            // Each state assignment runs RefreshState, so the upload state is re-checked against
            // Path as well.
            if (blnDownload)
            {
                this.DownloadState = MCImageDownloadState.SUCCESS;
            }
            else
            {
                this.DownloadState = MCImageDownloadState.FAIL;
            }
        }

        /// <summary>
        /// 阿里云OSS下载全清原图
        /// </summary>
        private void DownloadAliyunOSSFullImage()
        {
            //下载状态 正在下载
            this.DownloadState = MCImageDownloadState.DOWNLOADING;
            //下载远程原图文件
            bool blnDownload = Tools.HttpTool.URLDownloadToFile(MailChatConst.GetAliyunOSSImageXLPath(this.MD5), this.Path);
            // Same pattern as the custom-server download, using the OSS original URL.
            if (blnDownload)
            {
                this.DownloadState = MCImageDownloadState.SUCCESS;
            }
            else
            {
                this.DownloadState = MCImageDownloadState.FAIL;
            }
        }

        /// <summary>
        /// 下载图片
        /// </summary>
        public void DownloadImage()
        {
            //没有下载成功
            if (this.DownloadState != MCImageDownloadState.SUCCESS)
            {
                //自定义服务器下载
                this.DownloadCustomServerFullImage();
                //阿里云OSS下载
                if (this.DownloadState != MCImageDownloadState.SUCCESS)
                {
                    // Runs only when the custom-server attempt left the state other than SUCCESS.
                    // Unlike the thumbnail path, neither source is checked against MCServer
                    // permissions here.
                    this.DownloadAliyunOSSFullImage();
                }
            }
        }

        /// <summary>
        /// 成功下载图片
        /// </summary>
        public void DownloadImageSYNC()
        {
            //没有下载成功
            if (this.DownloadState != MCImageDownloadState.SUCCESS)
            {
                // Retries both sources until one succeeds. The calling thread stays blocked for as
                // long as downloads keep failing.
                while (true)
                {
                    //自定义服务器下载
                    this.DownloadCustomServerFullImage();
                    //阿里云OSS下载
                    if (this.DownloadState != MCImageDownloadState.SUCCESS)
                    {
                        this.DownloadAliyunOSSFullImage();
                    }
                    if(this.DownloadState == MCImageDownloadState.SUCCESS)
                    {
                        return;
                    }
                    // Waits 30 seconds between rounds of attempts.
                    Thread.Sleep(30 * 1000);
                }
            }
        }

        /// <summary>
        /// 上传图片
        /// </summary>
        public void UploadImage()
        {
            // The state is checked once without the lock and again inside it, so a caller that
            // waited on the lock skips uploading when another thread already succeeded.
            if (this.UploadState.Value != MCImageUploadState.SUCCESS.Value)
            {
                //加锁 大图片上传状态
                lock (this.mUploadImageLockObject)
                {
                    //未上传
                    if (this.UploadState.Value !=
                        MCImageUploadState.SUCCESS.Value)
                    {
                        //阿里云OSS上传
                        if (MCServer.CanUploadAliyunOSSImage())
                        {
                            // When both targets are allowed, both run and the later result
                            // decides. For example, OSS succeeding and then the custom server
                            // failing leaves the state FAIL.
                            this.UploadAliyunOSSImage();
                        }
                        //自定义服务器上传
                        if (MCServer.CanUploadCustomeServerImage())
                        {
                            this.UploadToCustomeServer();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 上传数据到自定义服务器
        /// </summary>
        public void UploadToCustomeServer()
        {
            //上传完整数据到自定义服务器
            bool upload = Tools.HttpTool.PostFileToServer("UploadImage", new String[] {"md5", "action", "imagefile"}, new String[] {this.MD5, "upload", System.IO.Path.GetFileName(this.Path) }, this.Path);
            // The result of the POST (the MD5, the action "upload" and the file name as form
            // values, with the file at Path as the body) decides SUCCESS or FAIL directly.
            if (upload)
            {
                this.UploadState = MCImageUploadState.SUCCESS;
            }
            else
            {
                this.UploadState = MCImageUploadState.FAIL;
            }
        }

        /// <summary>
        /// 上传图片数据到阿里云OSS
        /// </summary>
        public void UploadAliyunOSSImage()
        {
            //文件存在
            if (System.IO.File.Exists(this.MaxImagePath))
            {
                // Uploads the file at MaxImagePath, not Path. When that file does not exist, the
                // state is left unchanged.
                String strBucketName = MailChatConst.BUCKET_NAME;
                String strObjectName = MailChatConst.GetAliyunOSSImageXLKEY(this.MD5);

                // .Result blocks the calling thread until the upload task finishes.
                String strUploadImageRet = Tools.UploadObject.UploadFile(strBucketName, strObjectName, this.MaxImagePath).Result;
                if (strUploadImageRet != null)
                {
                    // Success is recognised only by a case-insensitive match against the fixed
                    // success text. Any other text is kept in Error, logged, and the upload is
                    // marked FAIL.
                    if (strUploadImageRet.ToLower() == "请求成功".ToLower())
                    {
                        this.UploadState = MCImageUploadState.SUCCESS;
                    }
                    else
                    {
                        this.Error = strUploadImageRet;
                        Tools.Log.Error(this.Error);
                        this.UploadState = MCImageUploadState.FAIL;
                    }
                }
                else
                {
                    this.UploadState = MCImageUploadState.FAIL;
                }
            }
        }

        /// <summary>
        /// 文本识别
        /// </summary>
        public void DscernImage()
        {
            // The state moves DSCERNING, then the text is stored, then DSCERNED. Each assignment
            // runs RefreshState.
            this.DscernState = ImageDscernState.DSCERNING;

            // OCR runs synchronously on the file at Path, blocking the caller.
            String strDscernResult = Tools.ImageDscer.OCR_Image(this.Path);

            this.DscernText = strDscernResult;

            this.DscernState = ImageDscernState.DSCERNED;
        }

        /// <summary>
        /// 根据图片文件获取数据
        /// </summary>
        /// <param name="strImagePath">图片文件路径</param>
        /// <returns>数据</returns>
        public static MCImage GetMCImageFromPath(String strImagePath)
        {
            //图片文件存在
            if (System.IO.File.Exists(strImagePath))
            {
                // Tools.Image.CreateRecord creates the database row and returns its key as a
                // string. A null key or a missing file gives null.
                String strKey = CreateRecord(strImagePath);
                if (strKey != null)
                {
                    // The key is parsed to Int64 and reloaded through RowToMCImage, so the result
                    // is the shared cached instance.
                    return MCImage.GetMCImageFromRow(Convert.ToInt64(strKey));
                }
            }
            return null;
        }

        /// <summary>
        /// 根据数据库主键查询数据库以获取数据
        /// </summary>
        /// <param name="strKey">数据库主键</param>
        /// <param name="strMD5">图片MD5码</param>
        /// <param name="strName">图片名字</param>
        /// <param name="lonLength">图片长度</param>
        /// <param name="inWidth">图片宽度</param>
        /// <param name="inHeight">图片高度</param>
        /// <returns>数据</returns>
        public static MCImage GetMCImageFromKey2(String strKey, String strMD5, String strName, Int64 lonLength, Int32 inWidth, Int32 inHeight)
        {
            // Expects the caller to hold MailChatCenter.databaseLockObject, as GetMCImageFromKey
            // does. A new record is created only when the MD5 is in neither the dictionary nor the
            // database.
            MCImage mciImage = null;
            //字典不存在MD5
            if (MCImage.mMD5MCImage.ContainsKey(strMD5) == false)
            {
                //数据库不存在MD5
                if (MailChat.MailChatCenter.GetMCImageRowFromMD5(strMD5) == null)
                {
                    //创建空图片文件
                    Tools.Image.CreateWindowsBMP(strMD5, lonLength, inWidth, inHeight);
                    //创建新记录
                    mciImage = new MCImage();
                    // Setting MD5 runs RefreshImagePath while Changed is still false.
                    mciImage.MD5 = strMD5;
                    //1/保存到数据库
                    mciImage.mChanged = false;
                    // Changed stays false until the insert returns, so ThreadRefreshDatabase skips
                    // this instance until its row exists.
                    MailChat.MailChatCenter.InsertMCImage(mciImage);
                    mciImage.mChanged = true;
                    //2/保存到字典
                    MCImage.mMD5MCImage[strMD5] = mciImage;
                }
            }
            //获取数据
            if (mciImage == null)
            {
                // The cached or existing case goes through GetMCImageFromMD5. Its lock on the same
                // object is re-entrant, so nesting under GetMCImageFromKey does not deadlock.
                mciImage = MCImage.GetMCImageFromMD5(strMD5);
            }
            //刷新属性
            GetMCImageFromKey3(mciImage, strKey, strMD5, strName, lonLength, inWidth, inHeight);
            return mciImage;
        }

        /// <summary>
        /// 根据数据库主键查询数据库以获取数据
        /// </summary>
        /// <param name="mcImage">图片数据</param>
        /// <param name="strKey">数据库主键</param>
        /// <param name="strMD5">图片MD5码</param>
        /// <param name="strName">图片名字</param>
        /// <param name="lonLength">图片长度</param>
        /// <param name="inWidth">图片宽度</param>
        /// <param name="inHeight">图片高度</param>
        public static void GetMCImageFromKey3(MCImage mcImage, String strKey, String strMD5, String strName, Int64 lonLength, Int32 inWidth, Int32 inHeight)
        {
            //刷新名字
            if (strName != null)
            {
                // Only informative values overwrite: a non-null name, a positive length, and a
                // width and height that are both positive.
                mcImage.Name = strName;
            }
            //刷新字节长度
            if (lonLength > 0)
            {
                mcImage.Length = lonLength;
            }
            //刷新宽高
            if ((inWidth > 0) && (inHeight > 0))
            {
                // Width and height change together. Width 800 with height 0 leaves both old values
                // in place.
                mcImage.Width = inWidth;
                mcImage.Height = inHeight;
            }
        }

        /// <summary>
        /// 根据数据库主键查询数据库以获取数据
        /// </summary>
        /// <param name="strKey">数据库主键</param>
        /// <param name="strMD5">图片MD5码</param>
        /// <param name="strName">图片名字</param>
        /// <param name="lonLength">图片长度</param>
        /// <param name="inWidth">图片宽度</param>
        /// <param name="inHeight">图片高度</param>
        /// <returns>数据</returns>
        public static MCImage GetMCImageFromKey(String strKey, String strMD5, String strName, Int64 lonLength, Int32 inWidth, Int32 inHeight)
        {
            //新建记录和已有记录都用全局锁
            lock (MailChat.MailChatCenter.databaseLockObject)
            {
                // Both creating and looking up records go through one global lock.
                return GetMCImageFromKey2(strKey, strMD5, strName, lonLength, inWidth, inHeight);
            }
        }

        /// <summary>
        /// 根据行数据在字典中找存储的数据
        /// </summary>
        /// <param name="drRow">行数据</param>
        /// <returns>存储的数据</returns>
        public static MCImage RowToMCImage(DataRow drRow)
        {
            // A null row gives null. Otherwise the cached instance for the row's MD5 is refreshed
            // from the row's columns.
            if (drRow == null)
            {
                return null;
            }
            //获取行数据中的数据
            String strKey = Convert.ToString(drRow["_id"]);
            String strMD5 = Convert.ToString(drRow["MD5"]);
            String strPath = Convert.ToString(drRow["PATH"]);
            String strBreviaryPath = Convert.ToString(drRow["BREVIARY_PATH"]);
            String strName = Convert.ToString(drRow["NAME"]);
            Int64 lonLength = Convert.ToInt64(drRow["IMAGE_LENGTH"]);
            Int32 inWidth = Convert.ToInt32(drRow["IMAGE_WIDTH"]);
            Int32 inHeight = Convert.ToInt32(drRow["IMAGE_HEIGHT"]);
            Int32 inUploadState = Convert.ToInt32(drRow["UPLOAD_STATE"]);
            Int32 inDownloadState = Convert.ToInt32(drRow["DOWNLOAD_STATE"]);
            Int32 inDscernState = Convert.ToInt32(drRow["DSCERN_STATE"]);
            String strDscernText = Convert.ToString(drRow["DSCERN_TEXT"]);
            //刷新数据
            MCImage mciImage = MCImage.GetMCImageFromKey(strKey, strMD5, strName, lonLength, inWidth, inHeight);
            //刷新大图片路径
            if (strPath != null)
            {
                // Paths are applied before the states. The UploadState and other states set
                // afterwards replace whatever the Path setter's RefreshState derived, so the
                // stored values win.
                mciImage.Path = strPath;
            }
            //刷新略略缩图路径
            if (strBreviaryPath != null)
            {
                // Set without recomputing; the later state setters call only RefreshState, so the
                // recommended paths are not rebuilt from this thumbnail here.
                mciImage.BreviaryPath = strBreviaryPath;
            }
            //刷新上传状态
            mciImage.UploadState = MCImageUploadState.GetStateFromValue(inUploadState);
            //刷新下载状态
            mciImage.DownloadState = MCImageDownloadState.GetStateFromValue(inDownloadState);
            //刷新识别状态
            mciImage.DscernState = ImageDscernState.GetStateFromValue(inDscernState);
            //刷新识别文本
            mciImage.DscernText = strDscernText;
            return mciImage;
        }

        /// <summary>
        /// 根据行数据主键在字典中找存储的数据
        /// </summary>
        /// <param name="lonId">行数据主键</param>
        /// <returns>存储的数据</returns>
        public static MCImage GetMCImageFromRow(long lonId)
        {
            // The row lookup and the conversion into the shared instance happen under one hold of
            // the database lock.
            lock (MailChat.MailChatCenter.databaseLockObject)
            {
                DataRow drRow = MailChat.MailChatCenter.GetMCImageRowFromID(lonId);
                return MCImage.RowToMCImage(drRow);
            }
        }

        /// <summary>
        /// 从图片文件创建行
        /// </summary>
        /// <param name="strImagePath"></param>
        /// <returns>数据库行数据主键</returns>
        public static String CreateRecord(String strImagePath)
        {
            // Delegates to Tools.Image.CreateRecord and returns its key string unchanged.
            return Tools.Image.CreateRecord(strImagePath);
        }

        /// <summary>
        /// 根据图片路径创建略略缩图路径
        /// </summary>
        /// <param name="imImage">图片</param>
        /// <returns>略略缩图路径</returns>
        public String CreateBreviary(System.Drawing.Image imImage)
        {
            // A null image, or a null result from Tools.Image.CreateBreviary, gives null.
            // Otherwise it returns the thumbnail path derived from Path.
            if (imImage != null)
            {
                String strBreviaryPath = Tools.Image.CreateBreviary(imImage, this.Path);
                if (strBreviaryPath != null)
                {
                    return strBreviaryPath;
                }
            }
            return null;
        }

        /// <summary>
        /// 创建加载图片文件
        /// </summary>
        /// <returns>加载图片路径</returns>
        private String CreateLoading()
        {
            // Copies the shared loading image next to this image's file, overwriting any earlier
            // copy. File.Copy throws if the copy fails.
            String strDestPath = Tools.Image.GetLoadingImagePath(this.Path);
            File.Copy(MailChatConst.LoadingPath, strDestPath, true);
            this.mLoadingPath = strDestPath;
            return strDestPath;
        }
        #endregion

        /// <summary>
        /// Gates two things. ThreadRefreshDatabase writes only when this is true, and it runs
        /// synchronously on the caller's thread under mUploadImageLockObject, so it waits for an
        /// upload in progress on the same instance. RefreshImagePath also clears the recommended
        /// paths for a missing file only while this is false.
        /// </summary>
        private bool mChanged = false;

        /// <summary>
        /// 标志数据是否有更改
        /// </summary>
        public bool Changed
        {
            get { return mChanged; }
            set { mChanged = value; }
        }

        /// <summary>
        /// 根据当前类刷新数据库
        /// </summary>
        private void RefreshDatabaseState()
        {
            //保存到数据库
            MailChat.MailChatCenter.UpdateMCImage(this);
        }

        /// <summary>
        /// 线程-刷新数据库
        /// </summary>
        /// <param name="mciImage">图片数据</param>
        public static void ThreadRefreshDatabase(MCImage mciImage)
        {
            //忽略过早调用 防止属性更改总触发重新读写数据库
            if (mciImage.mChanged)
            {
                //加线程锁
                lock (mciImage.mUploadImageLockObject)
                {
                    //更新数据库
                    mciImage.RefreshDatabaseState();
                }
            }
        }

        /// <summary>
        /// 获取Json消息
        /// </summary>
        /// <returns></returns>
        public JObject GetJsonMessage()
        {
            // Builds the JSON sent with an image message. Its md5, name, length, width and height
            // keys are the ones CreateSubscribe reads on the receiving side.
            JObject jo = new JObject();
            if (this.mPath != null)
            {
                //Json只发出文件名
                jo["path"] = System.IO.Path.GetFileName(this.mPath);
            }

            // Each call copies the loading image, so serialising has a file-system side effect.
            String strLoadingPath = this.CreateLoading();
            if (strLoadingPath != null)
            {
                jo["loading_path"] = strLoadingPath;
            }

            if (this.mMD5 != null)
            {
                jo["md5"] = this.mMD5;
            }
            if (this.mName != null)
            {
                jo["name"] = this.mName;
            }
            // Zero values are left out. For an image of 0 bytes and width 640, only width is
            // written, and CreateSubscribe then reads length as 0.
            if (this.mLength > 0)
            {
                jo["length"] = this.mLength;
            }
            if (this.mWidth > 0)
            {
                jo["width"] = this.mWidth;
            }
            if (this.mHeight > 0)
            {
                jo["height"] = this.mHeight;
            }
            if (this.mUploadState != null)
            {
                // Only the numeric Value of the upload state is sent.
                jo["upload_state"] = this.mUploadState.Value;
            }

            return jo;
        }
    }
}
