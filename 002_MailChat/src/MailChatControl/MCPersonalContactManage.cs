/*
 * Holds the personal address book as a root whose children are contact groups, each holding
 * contacts. Parse runs a full refresh: the root and every registered group start a refresh, and
 * each contact in the reply is placed in the group named by its GroupID. Afterwards, groups and
 * contacts that the reply did not mention are removed from the tree. GetServerContact requests the
 * address book, resolves the asynchronous request id and passes the result to Parse.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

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
            get
            {
                if (mInstance == null)
                {
                    lock (mInstanceLockObject)
                    {
                        if (mInstance == null)
                        {
                            mInstance = new MCPersonalContactManage();
                        }
                    }
                }
                return mInstance;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        private MCPersonalContactManage()
        { }

        /// <summary>
        /// 读取个人通讯录应答：联系人按分组（GroupID）放进各组，并记为联系人
        /// </summary>
        public void Parse(JObject joCompany)
        {
            StartRefresh();
            // Every group ever registered starts a refresh, including groups no longer in the
            // tree, so all their contact lists are rebuilt from this reply.
            foreach (MCPersonalContactGroup mcpcgOldGroup in MCPersonalContactGroup.mAllDepartment.Values)
            {
                mcpcgOldGroup.StartRefresh();
            }
            foreach (JObject joMail in (joCompany["contacts"] as JArray ?? new JArray()))
            {
                MCMail mcmMail = MCMail.CreatUserMCMail(joMail);
                // Contacts without a GroupID share the group with an empty id. The id is also used
                // as the group name.
                string strGroupId = (string)joMail["GroupID"] ?? "";
                MCPersonalContactGroup mcpcgGroup = MCPersonalContactGroup.Parse(new JObject { ["Id"] = strGroupId, ["Name"] = strGroupId, ["SuperiorId"] = "" });
                // A new group, or one detached in an earlier refresh, is attached here, and
                // attaching also records it for this refresh. A group already under this root is
                // recorded only once.
                if (mcpcgGroup.Parent != this)
                {
                    AddChild(mcpcgGroup);
                }
                else if (mNewChilds != null && !mNewChilds.Contains(mcpcgGroup))
                {
                    mNewChilds.Add(mcpcgGroup);
                }
                mcpcgGroup.AddMail(mcmMail);
                if (!mcmMail.IsContact)
                {
                    // Only a mail that is not yet flagged is updated, so RefreshMCMail runs when
                    // the flag changes rather than on every parse.
                    mcmMail.IsContact = true;
                    mcmMail.RefreshMCMail();
                }
            }
            foreach (MCPersonalContactGroup mcpcgOldGroup in MCPersonalContactGroup.mAllDepartment.Values)
            {
                // Each group first drops the contacts that were not re-added, then trims MailsList
                // to the mails that still have a contact node, so the two stay in step. A group
                // with no contacts in the reply ends with an empty list.
                mcpcgOldGroup.EndRefresh();
                mcpcgOldGroup.MailsList.RemoveAll(m => mcpcgOldGroup.GetStaff2(m) == null);
                mcpcgOldGroup.StaffCount = mcpcgOldGroup.MailsList.Count;
            }
            // Runs after the groups, so groups absent from the reply are detached from the root
            // last.
            EndRefresh();
            RefreshTimes++;
            OnPropertyChanged("Childs");
        }

        /// <summary>
        /// 获取通讯录信息
        /// </summary>
        public void GetContact()
        {
            // Only a flag guard; GetServerContact itself has none.
            if (IsLoading) return;
            IsLoading = true;
            try
            {
                GetServerContact();
            }
            finally
            {
                IsLoading = false;
            }
        }

        public void Test()
        { }

        /// <summary>
        /// 获取服务器通信录
        /// </summary>
        public void GetServerContact()
        {
            MCServerResult<JObject> mcsrResult = MCServer.Instance.PersonalContactAsync();
            if (!mcsrResult.isSucceed || mcsrResult.obj == null) return;
            // Unlike the company directory, here the request id comes from the reply's requestId
            // field.
            MCServerResult<JObject> mcsrContact = MCServer.Instance.CheckAsyncResult((string)mcsrResult.obj["requestId"]);
            if (mcsrContact.isSucceed && mcsrContact.obj != null)
            {
                Parse(mcsrContact.obj);
            }
        }

        #region 过滤策略

        /// <summary>
        /// 按照内容进行过滤
        /// </summary>
        /// <param name="strFilter"></param>
        /// <returns></returns>
        public List<MCMail> GetMailFilter(string strFilter, int intMaxCount)
        {
            // Searches every registered group, including groups detached from the tree. Distinct
            // removes mails shared by several groups before Take.
            return MCPersonalContactGroup.mAllDepartment.Values.SelectMany(g => g.MailsList).Where(m => m.Filter(strFilter)).Distinct().Take(intMaxCount).ToList();
        }

        public List<MCPersonalContactGroup> GetFilter(string strFilter, int inMaxCount)
        {
            return MCPersonalContactGroup.mAllDepartment.Values.Where(g => g.Filter(strFilter)).Take(inMaxCount).ToList();
        }
        #endregion
    }
}
