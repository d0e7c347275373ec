/*
 * Holds the state of one telephony channel: its short channel number, its dial type and its
 * hook/hang state. Each value is stored exactly as given through plain properties, with no checks
 * or side effects.
 */
namespace MailChatControl {
    public class BriChannel {
        #region 全局变量
        /// <summary>
        /// Backing instance for Default. It is created on the first read of Default and then
        /// returned on every later read. The public constructor still lets callers create other
        /// instances.
        /// </summary>
        static BriChannel mDefault;
        private short mId;
        private BriDialType mDialType;
        private BriPhoneHookHangState mHookHangState;
        #endregion

        #region 获取默认通道
        public static BriChannel Default {
            get {
                if (mDefault == null)
                    mDefault = new BriChannel();
                return mDefault;
            }
        }
        #endregion

        #region 通道序号
        /// <summary>
        /// Any short value is accepted; no range is enforced here.
        /// </summary>
        public short Id {
            get {
                return this.mId;
            }
            set {
                this.mId = value;
            }
        }
        #endregion

        #region 通道拨打类型
        public BriDialType DialType {
            get {
                return this.mDialType;
            }

            set {
                this.mDialType = value;
            }
        }
        #endregion

        #region 磁盘器通道挂摘机状态
        public BriPhoneHookHangState HookHangState {
            get {
                return this.mHookHangState;
            }

            set {
                this.mHookHangState = value;
            }
        }
        #endregion
    }
}
