/*
 * Holds CRM-related state behind one lazily created shared instance, and sends phone dial and
 * hang-up requests to the BriPhoneHandle driver. HandleDial and HandleDialClose each call
 * InitDriver first. InitDriver sets up the driver against the application's main window handle
 * only when no driver instance exists. Each request then passes the stored CRM chat id together
 * with the caller's dial id and telephone numbers.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Net.NetworkInformation;
using Tools;

namespace MailChatControl
{
    /// <summary>
    /// CRM相关属性
    /// </summary>
    public class MCCRMManage : NotifyPropertyClass
    {
        #region 属性

        private string mRSAPublicKey = "";//秘钥
        private string mIndexUrl = "";//域名首页
        private string mP = "";//解析后的连接地址信息
        private bool mIsBeiAn = false;
        public bool IsBeiAn
        {
            get
            {
                return true;
            }
            set
            {
            }
        }
        private string mRealDomain = "";//真实域名
        public string RealDomain
        {
            get
            {
                return null;
            }
            set
            {
            }
        }
        private bool mIsUser = false;//如果客户没有权限，则自动关闭crm功能
        public bool IsUser
        {
            get
            {
                return true;
            }
            set
            {
            }
        }
        private string mCRMChatId;
        public string P
        {
            get
            {
                return null;
            }
        }
        //备案域名列表
        private Dictionary<string, string> mBeiAnCheckList;

        #region 单例  

        /// <summary>
        /// Created on first read of Instance and shared by every caller afterwards.
        /// </summary>
        private static MCCRMManage mInstance;
        private static object mInstanceLockObject;
        static MCCRMManage()
        {
            // The lock object is created in the static constructor, so it already exists before
            // Instance can be read for the first time.
            mInstanceLockObject = new object();
        }
        public static MCCRMManage Instance
        {
            get
            {
                // The lock is taken on every read, not only on first creation, so concurrent first
                // reads still create exactly one instance.
                lock (mInstanceLockObject)
                {
                    if (mInstance == null)
                    {
                        mInstance = new MCCRMManage();
                    }
                }
                return mInstance;
            }
        }
        #endregion

        public MCCRMManage()
        {
        }
        #endregion

        #region 方法
        /// <summary>
        /// 匹配对应人的链接地址
        /// </summary>
        public string CheckCRMDomain(string strDomain)
        {
            return null;
        }
        /// <summary>
        /// 判断是否已经备案
        /// </summary>
        public void ReadCRMIndex()
        {
        }
        /// <summary>
        /// 获取真实域名
        /// </summary>
        public string CheckDomain(string strDomain)
        {
            return null;
        }


        /// <summary>
        /// 是否需要订阅
        /// </summary>
        public bool WantSubscribe(MCMessage msg)
        {
            return true;
        }

        public void Subscribe(MCMessage msg, JObject joP)
        {
        }
        /// <summary>
        /// Dial requests need the driver, so InitDriver runs first; the call then carries
        /// mCRMChatId alongside the dial id, the telephone and the number to dial.
        /// </summary>
        public void HandleDial(string strDialId, string strTelephone, string strDialTelephone)
        {
            InitDriver();
            BriPhoneHandle.Instance.Dial(mCRMChatId, strDialId, strTelephone, strDialTelephone);
        }
        public void HandleDialClose(string strDialId, string strTelephone, string strDialTelephone)
        {
            // Hang-up follows the same order as dialing: the driver is ensured first, then it gets
            // the same set of ids and numbers.
            InitDriver();
            BriPhoneHandle.Instance.DialClose(mCRMChatId, strDialId, strTelephone, strDialTelephone);
        }

        /// <summary>
        /// Needs Application.Current.MainWindow to be set, because its native window handle is
        /// taken when the driver is created.
        /// </summary>
        public void InitDriver()
        {
            if (BriPhoneHandle.Instance == null)
            {
                // WindowInteropHelper turns the WPF main window into the native handle the
                // driver's Init takes; a null MainWindow makes this constructor throw.
                new BriPhoneHandle().Init(new System.Windows.Interop.WindowInteropHelper(Application.Current.MainWindow).Handle);
                // The subscription sits inside the null check, so repeated calls do not attach the
                // dial-result handler more than once.
                BriPhoneHandle.Instance.BriPhoneDialResult += Instance_BriPhoneDialResult;
            }
        }
        private void Instance_BriPhoneDialResult(object sender, EventArgs<DialResult> e)
        {
        }
        #endregion
    }
}
