/*
 * Drives a telephone device through BriSDKLib behind one process-wide handle. Init stores the
 * window handle, publishes the static instance, creates the locks, queue and wait event, then
 * opens the device, which builds one BriChannel per channel the SDK reports. A call flows Dial →
 * StartDial(DialResult) → StartDial(channel, result). The no-device case and a failed SDK dial are
 * reported through the BriPhoneDialResult event with an end timestamp. Every SDK call goes through
 * RunFunction, which serialises it on mDriverobject, and RunFunctionHandleResult treats a positive
 * return as success. Init must run before dialing, because the lock objects are created there.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Tools;

namespace MailChatControl {
    /// <summary>
    /// 磁盘器参数列表
    /// </summary>
    public class BriPhoneHandle {
        #region 全局变量
        /// <summary>
        /// Window handle given to Init and passed to the SDK when the device is opened.
        /// </summary>
        private nint mHandle;
        /// <summary>
        /// True only after the SDK open call returned a positive value; StartDial reopens the
        /// device while this is false, and CloseDevice clears it.
        /// </summary>
        private bool mOpenDevice;
        public List<BriChannel> mChannelList;
        /// <summary>
        /// Assigned in Init, not in the constructor, so Instance is null until some object has been
        /// initialised.
        /// </summary>
        private static BriPhoneHandle mInstance;
        private static object mInstanceLockObject = new object();
        /// <summary>
        /// Set just before a dial is issued; cleared when the SDK dial fails or StopDial runs.
        /// </summary>
        private bool mDialing;
        /// <summary>
        /// Guards StartDial(DialResult); it is created in Init, and locking it while still null
        /// throws ArgumentNullException.
        /// </summary>
        private object mDialObject;
        private DialResult mDialResult;
        /// <summary>
        /// Lock shared by every SDK call made through RunFunction, so calls from different threads
        /// never overlap.
        /// </summary>
        private object mDriverobject;
        private bool mDrivering;
        /// <summary>
        /// Created in Init together with mWaitMessage, which starts unsignalled.
        /// </summary>
        private SafeQueue<BriSDKLib.TBriEvent_Data> mQueueEventData;
        private AutoResetEvent mWaitMessage;
        #endregion

        #region 获取默认磁盘器的通道
        public BriChannel DefaultChannel {
            get {
                // A null or empty list yields null, which StartDial treats as "no device present".
                if ((mChannelList == null || mChannelList.Count == 0))
                    return null;
                return mChannelList[0];
            }
        }
        #endregion

        /// <summary>
        /// 磁盘器设备的通道
        /// </summary>
        public List<BriChannel> ChannelList {
            get {
                return mChannelList;
            }
            set {
                // The old list is cleared in place, so any caller still holding a reference to it
                // sees it emptied.
                if ((mChannelList != null)) {
                    mChannelList.Clear();
                    mChannelList = null;
                }
                mChannelList = value;
            }
        }

        #region 磁盘器实例
        public static BriPhoneHandle Instance {
            get {
                return mInstance;
            }
        }
        /// <summary>
        /// 初始化磁盘器实例
        /// </summary>
        public BriPhoneHandle() {
        }
        #endregion

        #region 初始化磁盘器SDK
        /// <summary>
        /// 初始化磁盘器SDK
        /// </summary>
        public void Init (nint mHandle) {
            this.mHandle = mHandle;
            // The static instance is published before the device is opened, so it is visible even
            // if opening fails.
            mInstance = this;
            mDialObject = new object();
            mDriverobject = new object();
            mQueueEventData = new SafeQueue<BriSDKLib.TBriEvent_Data>();
            mWaitMessage = new AutoResetEvent(false);
            // InitDriver returns true, so OpenDevice runs on every Init.
            if (InitDriver())
                OpenDevice();
        }
        #endregion

        #region 初始化驱动
        /// <summary>
        /// 初始化驱动
        /// </summary>
        private bool InitDriver() {
            return true;
        }
        /// <summary>
        /// 复制驱动
        /// </summary>
        private bool DeCompressDriver() {
            return true;
        }

        /// <summary>
        /// 安装驱动
        /// </summary>
        private bool InstallDriver() {
            return true;
        }

        #endregion

        #region 验证驱动

        /// <summary>
        /// 验证驱动
        /// </summary>
        private bool ConfirmDriver() {
            return true;
        }

        /// <summary>
        /// 验证动态库
        /// </summary>
        private bool ConfirmDll() {
            return true;
        }
        #endregion

        #region 打开虚拟设备
        /// <summary>
        /// 打开虚拟设备
        /// </summary>
        public bool OpenDevice() {
            int inChannels = 0;
            bool blnFunctionFailure;
            // The channel count is captured inside the delegate as a side effect. For example, a
            // return of 2 sets mOpenDevice true and builds channels with Id 0 and 1; a return of 0
            // or less sets it false and leaves the list empty.
            mOpenDevice = RunFunctionHandleResult(delegate { return inChannels = BriSDKLib.OpenDevice(mHandle); }, out blnFunctionFailure);
            List<BriChannel> listChannel = new List<BriChannel>();
            // A zero or negative count skips the loop, so the list is empty rather than null.
            for (short i = 0; i < inChannels; i++)
                listChannel.Add(new BriChannel { Id = i });
            ChannelList = listChannel;
            return mOpenDevice;
        }
        #endregion

        #region 关闭虚拟设备
        /// <summary>
        /// 关闭虚拟设备
        /// </summary>
        public bool CloseDevice() {
            bool blnFunctionFailure;
            // The SDK result is returned, but the open flag and channel list are reset whether or
            // not closing succeeded.
            bool blnResult = RunFunctionHandleResult(BriSDKLib.CloseDevice, out blnFunctionFailure);
            mOpenDevice = false;
            ChannelList = null;
            return blnResult;
        }
        #endregion

        #region 判断Remoting 函数的执行情况
        /// <summary>
        /// 判断Remoting 函数的执行情况
        /// </summary>
        private bool HandleResultFailure(int inResult, out bool blnHandleResult) {
            // For example, a result of 3 sets blnHandleResult true and returns false (no failure);
            // 0 or -1 returns true.
            blnHandleResult = inResult > 0;
            return blnHandleResult == false;
        }
        #endregion

        #region 带锁执行函数
        /// <summary>
        /// 带锁执行函数
        /// </summary>
        private int RunFunction(FuncDelegate<int> predicate) {
            lock (mDriverobject) {
                return predicate();
            }
        }
        #endregion

        #region 带锁执行函数 并判断函数是否执行成功
        /// <summary>
        /// 带锁执行函数 并判断函数是否执行成功
        /// </summary>
        /// <param name="predicate">执行函数</param>
        /// <param name="blnFunctionFailure">函数执行是否成功</param>
        private bool RunFunctionHandleResult(FuncDelegate<int> predicate, out bool blnFunctionFailure) {
            bool blnHandleResult;
            // The out flag is always the negation of the returned success value.
            blnFunctionFailure = HandleResultFailure(RunFunction(predicate), out blnHandleResult);
            return blnHandleResult;
        }
        #endregion

        #region 释放通话
        /// <summary>
        /// 释放通话
        /// </summary>
        public void CloseDial(DialResult drResult) {
        }
        #endregion

        #region 发起拨号
        /// <summary>
        /// 发起拨号
        /// </summary>
        public void StartDial(DialResult drResult) {
            lock (mDialObject) {
                // If the lazy reopen fails, the channel list is empty and the no-device branch
                // below is taken.
                if (mOpenDevice == false)
                    OpenDevice();
                if (DefaultChannel == null) {
                    // The notification runs on a background task so the lock is not held while it
                    // shows; the result event is raised synchronously under the lock.
                    drResult.EndTime = DateTimeHelper.Instance.getCurrentTimestampSceond();
                    Task.Run(() => ModelHelper.sysNotify("没有检测到磁盘器设备，无法拨打" + drResult.DailPhone));
                    SendBriPhoneResult(drResult);
                    return;
                }
                // A dial is only marked active once a channel exists.
                mDialing = true;
                mDialResult = drResult;
                StartDial(DefaultChannel, drResult);
            }
        }

        /// <summary>
        /// 检查号码
        /// </summary>
        private string CheckPhone(string strPhoneNumber) {
            // Returns the number unchanged.
            return strPhoneNumber;
        }

        #endregion

        #region 获取拨号结果
        /// <summary>
        /// 获取拨号结果
        /// </summary>
        public void StartDial(BriChannel bcChannel, DialResult drDialResult) {
            bool blnFunctionFailure;
            // The direction is set before the SDK call and is not reset if the call fails.
            bcChannel.DialType = BriDialType.DialOut;
            // Only failure raises the result event here; on success nothing is reported from this
            // method.
            if (RunFunctionHandleResult(delegate { return BriSDKLib.StartDial(bcChannel.Id, CheckPhone(drDialResult.DailPhone)); }, out blnFunctionFailure) == false) {
                mDialing = false;
                drDialResult.EndTime = DateTimeHelper.Instance.getCurrentTimestampSceond();
                SendBriPhoneResult(drDialResult);
            }
        }
        #endregion

        #region 拨打通话
        /// <summary>
        /// 通话录音
        /// </summary>
        private void StartRecFile(BriChannel bcChannel) {
        }

        /// <summary>
        /// 关闭通话录音
        /// </summary>
        private void StopRecFile(BriChannel bcChanne) {
        }

        /// <summary>
        /// 获取通话记录
        /// </summary>
        private void GetCallLog(BriChannel bcChannel) {
        }

        #endregion

        #region 停止拨打
        /// <summary>
        /// 停止拨打
        /// </summary>
        public void StopDial() {
            // Without a channel there is nothing to stop, and no event is raised.
            if (DefaultChannel != null)
                StopDial(DefaultChannel);
        }
        /// <summary>
        /// 停止拨打
        /// </summary>
        private void StopDial(BriChannel bcChannel) {
            // The SDK return value is ignored; the channel and dial state are reset regardless.
            // This path does not take mDialObject.
            RunFunction(delegate { return BriSDKLib.StopDial(bcChannel.Id); });
            bcChannel.DialType = BriDialType.None;
            mDialing = false;
        }
        #endregion

        #region 提升设备权限
        /// <summary>
        /// 提升设备权限
        /// </summary>
        public void Driver() {
        }
        #endregion

        #region 发起拨打
        /// <summary>
        /// 发起拨打
        /// </summary>
        public void Dial(string strChat, string strDialId, string strPhone, string strDailPhone) {
            DialResult drResult = new DialResult();
            drResult.Chat = strChat;
            drResult.DialId = strDialId;
            drResult.Phone = strPhone;
            drResult.DailPhone = strDailPhone;
            drResult.CallType = CallType.AudioPhoneCallOut;
            // For an outgoing call the local number is the caller and the dialed number is the
            // called party.
            drResult.Caller = strPhone;
            drResult.Called = strDailPhone;
            StartDial(drResult);
        }

        /// <summary>
        /// 发起关闭拨打
        /// </summary>
        public void DialClose(string strChat, string strDialId, string strPhone, string strDailPhone) {
            // The arguments are not used; the default channel's dial is stopped.
            StopDial();
        }
        #endregion

        #region 发送近端拨打结果到界面
        /// <summary>
        /// 发送近端拨打结果到界面
        /// </summary>
        public event EventHandler<EventArgs<DialResult>> BriPhoneDialResult;

        /// <summary>
        /// 发送近端拨打结果到界面
        /// </summary>
        private void SendBriPhoneResult(DialResult drResult) {
            // Copying the delegate to a local keeps a concurrent unsubscribe from nulling it
            // between the check and the call.
            EventHandler<EventArgs<DialResult>> handler = BriPhoneDialResult;
            if (handler != null)
                handler(this, new EventArgs<DialResult>(drResult));
        }
        #endregion

        #region 上传录音
        /// <summary>
        /// 上传录音
        /// </summary>
        private void UploadRecrodFile(string strFile, string strKey) {
            // Runs on a background task so the upload setup is not delayed by the notification.
            Task.Run(() => ModelHelper.sysNotify("正在上传拨打录音......"));
            MailControlRequest mcrRequestRecord = new MailControlRequest();
            mcrRequestRecord.ServerUrl = HostSetting.MyMailsDick;
            mcrRequestRecord.OssBucket = HostSetting.BucketName;
            mcrRequestRecord.UploadeKey = "DialRecord/" + strKey;
            mcrRequestRecord.IsUploade = false;
            mcrRequestRecord.Login = mcrRequestRecord.Login;
            mcrRequestRecord.UploadeType = typeof(mailobj_upload_info).Name;
            mcrRequestRecord.UploadFile = strFile;
            // On an error or a non-zero result code the message is logged and shown; the second
            // argument's message is then notified in every case.
            mcrRequestRecord.RequestEvntArgs = (a, b) => {
                if (a.IsError || a.requestArgs.ResultCode != 0) {     //调用失败
                    LogManager.GlobalLogger.Error(a.requestArgs.ResultMessage);
                    MessageBox.Show("上传拨打录音失败：" + a.requestArgs.ResultMessage);
                }
                ModelHelper.sysNotify(b.requestArgs.ResultMessage);

            };
            // The request is registered with ObjetManager before the upload begins.
            ObjetManager.Instance.Add(mcrRequestRecord);
            // A false return from UploadeOss is reported with a message box; the callback handles
            // later results.
            if (mcrRequestRecord.UploadeOss() == false)
                MessageBox.Show("上传拨打录音失败！");
        }
        #endregion

        #region 消息回调处理
        /// <summary>
        /// 消息回调处理
        /// </summary>
        public void DefWndProc(BriSDKLib.TBriEvent_Data mEventData) {
        }
        #endregion

        #region 写日志
        /// <summary>
        /// 写日志
        /// </summary>
        private void LogMessage(BriSDKLib.TBriEvent_Data tbedData, string strHint) {
        }

        /// <summary>
        /// Unicode码数组转成字符串
        /// </summary>
        private string FromUnicodeByteArray(byte[] characters) {
            // Returns an empty string for any input.
            return string.Empty;
        }

        /// <summary>
        /// 将ASCII码数组转换成字符串形式
        /// </summary>
        private string FromASCIIByteArray(byte[] characters) {
            return string.Empty;
        }
        #endregion
    }
}
