using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Windows.Threading;
using ToolsFunction;

namespace MailChatControl
{
    /// <summary>
    /// 通讯录管理器
    /// </summary>
    public class MCPersonalContactManage : PersonalContactTreeViewItem
    {
        /// <summary>
        /// 域名
        /// </summary>
        private string mDomain;

        /// <summary>
        /// 在线公司名称
        /// </summary>
        private string mName;

        /// <summary>
        /// 是否正在加载
        /// </summary>
        private bool mIsLoading = false;

        /// <summary>
        /// 是用户
        /// </summary>
        private bool mIsUser = false;

        public int RefreshTimes;
        private static MCPersonalContactManage mInstance = null;
        private static object mInstanceLockObject = new object();

        /// <summary>
        /// EIS是否正在加载
        /// </summary>
        public bool isEisLoading;

        public string Domain
        {
            get { return mDomain; }
            set { mDomain = value;}
        }

        public string Name
        {
            get { return mName; }
            set { mName = value;}
        }

        public bool IsLoading
        {
            get { return mIsLoading; }
            set { mIsLoading = value; }
        }

        public bool IsUser
        {
            get { return mIsUser; }
            set { mIsUser = value; }
        }

        /// <summary>
        /// 获取【MCPersonalContactManage】单例子
        /// </summary>
        public static MCPersonalContactManage Instance
        {
            get { return null; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        private MCPersonalContactManage()
        { }

        public void Parse(JObject joCompany)
        {
        }

        /// <summary>
        /// 获取通讯录信息
        /// </summary>
        public void GetContact()
        { }

        public void Test()
        { }

        /// <summary>
        /// 获取服务器通信录
        /// </summary>
        public void GetServerContact()
        { }

        #region 过滤策略

        /// <summary>
        /// 按照内容进行过滤
        /// </summary>
        /// <param name="strFilter"></param>
        /// <returns></returns>
        public List<MCMail> GetMailFilter(string strFilter, int intMaxCount)
        {
            return null;
        }

        public List<MCPersonalContactGroup> GetFilter(string strFilter, int inMaxCount)
        { return null; }
        #endregion
    }
}
