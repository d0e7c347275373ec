/*
 * Keeps the last refresh times of the chat, group, e-mail contact and business contact lists in
 * the parameter store that ParameterHandle reads and writes. Each property builds its store key
 * through Key, so one MCParameter made with an account keeps values apart from other accounts,
 * while the shared Instance, which has no account, uses the bare names. Nothing is cached here, so
 * every get or set goes straight to ParameterHandle.
 */
namespace MailChatControl
{
    /// <summary>
    /// 参数
    /// </summary>
    public class MCParameter
    {
        #region 实例
        /// <summary>
        /// 实例
        /// </summary>
        private static MCParameter mInstance;
        /// <summary>
        /// 实例锁
        /// </summary>
        private static object mInstanceLockObject;
        /// <summary>
        /// 实例
        /// </summary>
        public static MCParameter Instance
        {
            get
            {
                // The lock makes concurrent first calls create only one instance; the lock object
                // is set up in the static constructor, which runs before this getter can be used.
                lock (mInstanceLockObject)
                {
                    if (mInstance == null)
                    {
                        mInstance = new MCParameter();
                    }
                }

                return mInstance;
            }
        }
        #endregion

        /// <summary>
        /// 静态构造函数
        /// </summary>
        static MCParameter()
        {
            // Made here rather than lazily, because a null lock object would make the lock in
            // Instance throw.
            mInstanceLockObject = new object();
        }


        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public MCParameter()
        {

        }

        /// <summary>
        /// 账号的参数
        /// </summary>
        public MCParameter(MailTalk.Login.Account accAccount)
        {
            // A null account makes this instance behave like the shared one, since Key then adds
            // no prefix.
            mAccount = accAccount;
        }

        private MailTalk.Login.Account mAccount;
        /// <summary>
        /// 参数所属的账号
        /// </summary>
        public MailTalk.Login.Account Account
        {
            get { return mAccount; }
        }

        /// <summary>
        /// 参数的键：账号的参数前加账号的 uid
        /// </summary>
        private string Key(string strName)
        {
            // For an account whose Uid is "42", Key("RefreshChatLastTime") gives
            // "42.RefreshChatLastTime"; with no account it gives "RefreshChatLastTime".
            return mAccount == null ? strName : mAccount.Uid + "." + strName;
        }
        #endregion

        #region 最后刷新聊天列表的时间
        /// <summary>
        /// 最后刷新聊天列表的时间
        /// </summary>
        public long RefreshChatLastTime
        {
            get
            {
                // Returns 0 when nothing is stored for this key, for example the first time an
                // account is used.
                return ParameterHandle.GetParameterLong(Key("RefreshChatLastTime"), 0);
            }
            set
            {
                ParameterHandle.SetParameter(Key("RefreshChatLastTime"), value);
            }
        }
        #endregion

        #region 最后刷新群组列表的时间
        /// <summary>
        /// 最后刷新群组列表的时间
        /// </summary>
        public double RefreshGroupContactLastTime
        {
            get
            {
                // Stored and read as a double, unlike the long chat refresh time; the default is
                // again 0.
                return ParameterHandle.GetParameterDouble(Key("RefreshGroupContactLastTime"), 0);
            }
            set
            {
                ParameterHandle.SetParameter(Key("RefreshGroupContactLastTime"), value);
            }
        }
        #endregion

        #region 最后刷新电子邮件通讯录列表的时间
        /// <summary>
        /// 最后刷新电子邮件通讯录列表的时间
        /// </summary>
        public double RefreshMailContactLastTime
        {
            get
            {
                return ParameterHandle.GetParameterDouble(Key("RefreshMailContactLastTime"), 0);
            }
            set
            {
                ParameterHandle.SetParameter(Key("RefreshMailContactLastTime"), value);
            }
        }
        #endregion

        #region 最后刷新业务通讯录列表的时间
        /// <summary>
        /// 最后刷新业务通讯录列表的时间
        /// </summary>
        public double RefreshEISContactLastTime
        {
            get
            {
                return ParameterHandle.GetParameterDouble(Key("RefreshEISContactLastTime"), 0);
            }
            set
            {
                ParameterHandle.SetParameter(Key("RefreshEISContactLastTime"), value);
            }
        }
        #endregion
    }
}
