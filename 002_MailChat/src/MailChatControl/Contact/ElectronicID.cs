using System.Windows;
using Tools;

namespace MailChatControl
{
    /// <summary>
    /// 当前登录的企业身份（EID）与联系人数据的后台线程、锁、控件表
    /// </summary>
    public static class ElectronicID
    {
        /// <summary>
        /// 当前登录的邮箱
        /// </summary>
        public static string EID;

        /// <summary>
        /// 群广播邮箱
        /// </summary>
        public static string GBM;

        /// <summary>
        /// 表示企业自身的标记邮箱
        /// </summary>
        public static string eidMark = "[eid]";

        /// <summary>
        /// 群的标记（群邮箱包含它）
        /// </summary>
        public static string groupMark = "[group]";

        /// <summary>
        /// 通讯录时间戳
        /// </summary>
        public static long EisTs;

        public static readonly object DBLock = new object();
        public static readonly object MCMailsFromMailsLock = new object();
        public static readonly object mailControlListLockBG = new object();

        /// <summary>
        /// 后台取数据的线程
        /// </summary>
        public static readonly InvokeThread GetDataThreadBG = new InvokeThread("GetDataThreadBG");

        /// <summary>
        /// 后台处理用户数据的线程
        /// </summary>
        public static readonly InvokeThread dtcUserData = new InvokeThread("UserData");

        // 界面类型的值存为 object：没有界面库时（测试）本类仍可加载
        private static object mMailControlList;
        private static object mEmoSelf;

        /// <summary>
        /// 显示各邮箱的控件
        /// </summary>
        public static SafeDictionary<string, NotifyCollectionClass<MCMailControl>> MailControlList
        {
            get
            {
                if (mMailControlList == null)
                {
                    mMailControlList = new SafeDictionary<string, NotifyCollectionClass<MCMailControl>>();
                }
                return (SafeDictionary<string, NotifyCollectionClass<MCMailControl>>)mMailControlList;
            }
        }

        /// <summary>
        /// 显示自己的控件
        /// </summary>
        public static FrameworkElement emoSelf
        {
            get { return mEmoSelf as FrameworkElement; }
            set { mEmoSelf = value; }
        }

        /// <summary>
        /// 邮箱属于当前登录的企业（与 EID 同域）
        /// </summary>
        public static bool HaveEEID(string strMail)
        {
            string strPrefix;
            return !string.IsNullOrEmpty(EID) && !string.IsNullOrEmpty(strMail)
                && string.Equals(StringHelper.GetDomain(strMail, out strPrefix), StringHelper.GetDomain(EID, out strPrefix), System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 邮箱的个人信息与前缀
        /// </summary>
        public static void MailPersonCore(string strMail, out MCMailPerson mcpPerson, out string strEMailPrefix, bool blnIsContact)
        {
            StringHelper.GetDomain(strMail, out strEMailPrefix);
            MCMail mcmMail = MCMail.AllMail.GetValueOrDefault(strMail);
            mcpPerson = (blnIsContact && mcmMail != null) ? new MCMailPerson(mcmMail) : null;
        }

        /// <summary>
        /// 通讯录语言串（没有语言表时为 null）
        /// </summary>
        public static string GetEisLanguage(int inKey)
        {
            return null;
        }
    }
}
