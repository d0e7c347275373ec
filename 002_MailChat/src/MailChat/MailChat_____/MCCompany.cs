using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using ToolsFunction;

namespace MailChatControl
{
    /// <summary>
    /// 公司管理器
    /// </summary>
    public class MCCompany : EISContactTreeViewItem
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

        /// <summary>
        /// 定时获取服务器正在
        /// </summary>
        private DispatcherTimer mGetServerContactTimer;

        public int RefreshTimes;
        private static MCCompany mInstance = null;
        private static object mInstanceLockObject = new object();

        /// <summary>
        /// EIS是否正在加载
        /// </summary>
        public bool isEisLoading;

        public string Domain
        {
            get { return null; }
            set { }
        }

        public string Name
        {
            get { return null; }
            set { }
        }

        public bool IsLoading
        {
            get { return false; }
            set { }
        }

        public bool IsUser
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// 获取【MCCompany】单例子
        /// </summary>
        public static MCCompany Instance
        {
            get { return null; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        private MCCompany()
        { }

        public void Parse(JObject joCompany)
        {
        }

        public void InitFramework(JObject joCompany)
        {
        }

        /// <summary>
        /// 获取通讯录信息
        /// </summary>
        public void GetContact()
        { }

        /// <summary>
        /// 获取服务器通信录
        /// </summary>
        public void GetServerContact()
        { }

        private void GetServerContactTimer(bool blnRandom)
        { }

        private void MGetServerContactTimer_Tick(object sender, EventArgs e)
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

        public List<MCDepartment> GetFilter(string strFilter, int inMaxCount)
        { return null; }
        #endregion
    }
}
