/*
 * Holds the company directory as one tree: the company is the root, departments hang under their
 * superior departments, and staff hang under their department. Parse turns a server reply into
 * that tree, reusing existing staff nodes and moving them when their department changes. Parse
 * does not wrap its work in StartRefresh and EndRefresh, so nodes missing from a later reply are
 * not removed. GetContact does one full load, then starts a timer. On each tick the timer fetches
 * changes since the stored timestamp on a worker thread and hands the reply back to the creating
 * thread for parsing.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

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

        /// <summary>
        /// Counts the parses that have completed.
        /// </summary>
        public int RefreshTimes;
        private static MCCompany mInstance = null;
        private static object mInstanceLockObject = new object();

        /// <summary>
        /// EIS是否正在加载
        /// </summary>
        public bool isEisLoading;

        public string Domain
        {
            get { return mDomain; }
            set { mDomain = value; }
        }

        public string Name
        {
            get { return mName; }
            set { mName = value; }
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
        /// 获取【MCCompany】单例子
        /// </summary>
        public static MCCompany Instance
        {
            // Double-checked locking: the lock is taken only while no instance exists, and the
            // inner check stops two threads that both saw null from each creating an instance.
            get
            {
                if (mInstance == null)
                {
                    lock (mInstanceLockObject)
                    {
                        if (mInstance == null)
                        {
                            mInstance = new MCCompany();
                        }
                    }
                }
                return mInstance;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        private MCCompany()
        {
            // The first thread to read Instance becomes the thread on which the timer runs and
            // timer replies are parsed.
            mDispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// 创建本实例的（界面）线程，定时刷新在其上进行
        /// </summary>
        private Dispatcher mDispatcher;

        /// <summary>
        /// 读取通讯录应答：公司名称、部门结构（InitFramework），再把职员放进各自的部门
        /// </summary>
        public void Parse(JObject joCompany)
        {
            if (joCompany["company"] != null)
            {
                Name = joCompany["company"].ToString();
            }
            if (ElectronicID.EID != null)
            {
                string strPrefix;
                Domain = StringHelper.GetDomain(ElectronicID.EID, out strPrefix);
                if (string.IsNullOrEmpty(Name)) Name = Domain;
            }
            // Departments are built first, so that the lookups by DepartmentId below can find
            // them.
            InitFramework(joCompany);
            foreach (JObject joMail in (joCompany["contacts"] as JArray ?? new JArray()))
            {
                MCMail mcmMail = MCMail.CreatEISMCMail(joMail);
                string strDepartmentId = (string)joMail["DepartmentId"];
                MCDepartment mcdDepartment = FindDepartment(strDepartmentId);
                List<string> listDepartment = new List<string>();
                // Walks up while the node is a department and inserts each name at the front, so
                // the path reads from the top down. Example: a staff member in Sales, under East,
                // under the company. Sales is inserted, then East at index 0, giving East, Sales;
                // the loop stops at the company node, which is not a department.
                for (EISContactTreeViewItem ctviUp = mcdDepartment; ctviUp is MCDepartment; ctviUp = ctviUp.Parent)
                {
                    listDepartment.Insert(0, ((MCDepartment)ctviUp).Name);
                }
                // A missing SortId defaults to 1 and a missing IsTop to 0.
                mcmMail.Company = new MCMailCompany(mcmMail)
                {
                    EISName = mcmMail.Name,
                    EISCompany = Name,
                    EISAllDepartment = listDepartment,
                    EISDepartment = mcdDepartment == null ? null : mcdDepartment.Name,
                    EISTitle = (string)joMail["Title"],
                    EISPhone = (string)joMail["Phone"],
                    EISAddress = (string)joMail["Address"],
                    EISSortId = (int?)joMail["SortId"] ?? 1,
                    EISIsTop = (int?)joMail["IsTop"] ?? 0
                };
                mcmMail.Company.RefreshDisplayCompany();
                // An existing node for the same mail is reused, and AddChild moves it when its
                // department has changed, so a mail is not listed twice in the tree.
                MCStaff mcsStaff = GetStaff(mcmMail) ?? new MCStaff { Mail = mcmMail };
                mcsStaff.SortId = mcmMail.Company.EISSortId;
                mcsStaff.IsTop = mcmMail.Company.EISIsTop;
                // A contact without a known department sits directly under the company.
                if (mcdDepartment != null)
                    mcdDepartment.AddChild(mcsStaff);
                else
                    AddChild(mcsStaff);
            }
            if (joCompany["timestamp"] != null)
            {
                // Stored for the next incremental request, which asks only for changes since this
                // value.
                ElectronicID.EisTs = (long)joCompany["timestamp"];
            }
            // Only the company's own children are re-sorted here.
            HandleFrame();
            RefreshTimes++;
            OnPropertyChanged("Childs");
        }

        private static MCDepartment FindDepartment(string strId)
        {
            MCDepartment mcdDepartment;
            return strId != null && MCDepartment.AllDepartment.TryGetValue(strId, out mcdDepartment) ? mcdDepartment : null;
        }

        /// <summary>
        /// 部门结构：按上级部门挂到树上，没有上级的挂在公司下
        /// </summary>
        public void InitFramework(JObject joCompany)
        {
            List<MCDepartment> listDepartment = new List<MCDepartment>();
            foreach (JObject joDepartment in (joCompany["departments"] as JArray ?? new JArray()))
            {
                listDepartment.Add(MCDepartment.Parse(joDepartment));
            }
            foreach (MCDepartment mcdDepartment in listDepartment)
            {
                // Linking starts only after every entry has been parsed, so array order does not
                // decide whether a superior is found. A department with no known superior, or one
                // that names itself as its superior, is attached to the company.
                MCDepartment mcdSuperior = FindDepartment(mcdDepartment.SuperiorId);
                if (mcdSuperior != null && mcdSuperior != mcdDepartment)
                    mcdSuperior.AddChild(mcdDepartment);
                else
                    AddChild(mcdDepartment);
            }
        }

        /// <summary>
        /// 获取通讯录信息
        /// </summary>
        public void GetContact()
        {
            // A plain flag, not a lock: a second call made while one is running returns at once.
            if (IsLoading) return;
            IsLoading = true;
            try
            {
                // A full load, requested with timestamp 0.
                MCServerResult<JObject> mcsrResult = MCServer.Instance.ContactEIS(0);
                if (mcsrResult.isSucceed && mcsrResult.obj != null)
                {
                    Parse(mcsrResult.obj);
                }
            }
            finally
            {
                IsLoading = false;
            }
            // The timer is started even when the load failed, so later incremental fetches can
            // still fill the tree.
            GetServerContactTimer(true);
        }

        /// <summary>
        /// 获取服务器通信录
        /// </summary>
        public void GetServerContact()
        {
            GetServerContact(Parse);
        }

        /// <summary>
        /// 获取服务器通信录，应答交给 actParse 读取
        /// </summary>
        private void GetServerContact(Action<JObject> actParse)
        {
            // This flag is separate from IsLoading, so a timer fetch and a full load can overlap,
            // but two timer fetches cannot.
            if (isEisLoading) return;
            isEisLoading = true;
            try
            {
                MCServerResult<JObject> mcsrResult = MCServer.Instance.ContactAsyncEIS(ElectronicID.EisTs, true);
                // The first reply carries a request id in attach, and CheckAsyncResult fetches the
                // actual result for it. The finally block clears the flag on this early return
                // too.
                if (!mcsrResult.isSucceed) return;
                MCServerResult<JObject> mcsrContact = MCServer.Instance.CheckAsyncResult((string)mcsrResult.attach);
                if (mcsrContact.isSucceed && mcsrContact.obj != null)
                {
                    actParse(mcsrContact.obj);
                }
            }
            finally
            {
                isEisLoading = false;
            }
        }

        private void GetServerContactTimer(bool blnRandom)
        {
            if (mGetServerContactTimer == null)
            {
                // Bound to the creating thread's dispatcher at background priority, so ticks run
                // on that thread. The handler is attached only once, even when the timer is
                // restarted.
                mGetServerContactTimer = new DispatcherTimer(DispatcherPriority.Background, mDispatcher);
                mGetServerContactTimer.Tick += MGetServerContactTimer_Tick;
            }
            // Random().Next(10) gives 0 to 9, so the interval is 10 to 19 whole minutes; for
            // example, 14 when Next returns 4. Without the random part it is 10. A DispatcherTimer
            // keeps ticking at this interval until it is stopped.
            mGetServerContactTimer.Interval = TimeSpan.FromMinutes(blnRandom ? 10 + new Random().Next(10) : 10);
            mGetServerContactTimer.Start();
        }

        private void MGetServerContactTimer_Tick(object sender, EventArgs e)
        {
            // The network calls run on a pool thread, so the dispatcher thread is not blocked. The
            // parse is sent back with Invoke because the tree is bound to that thread.
            System.Threading.Tasks.Task.Run(() => GetServerContact(joContact => mDispatcher.Invoke(new Action(() => Parse(joContact)))));
        }

        #region 过滤策略

        /// <summary>
        /// 按照内容进行过滤
        /// </summary>
        /// <param name="strFilter"></param>
        /// <returns></returns>
        public List<MCMail> GetMailFilter(string strFilter, int intMaxCount)
        {
            // Distinct removes repeats of the same mail before Take, so up to intMaxCount
            // different mails are returned.
            return AllStaff().Select(s => s.Mail).Where(m => m.Filter(strFilter)).Distinct().Take(intMaxCount).ToList();
        }

        public List<MCDepartment> GetFilter(string strFilter, int inMaxCount)
        {
            return MCDepartment.AllDepartment.Values.Where(d => d.Filter(strFilter)).Take(inMaxCount).ToList();
        }

        /// <summary>
        /// 通讯录中的全部职员
        /// </summary>
        public List<MCStaff> AllStaff()
        {
            List<MCStaff> listStaff = Childs == null ? new List<MCStaff>() : Childs.OfType<MCStaff>().ToList();
            // Reads the department registry rather than walking the tree, and takes only each
            // department's direct staff children.
            foreach (MCDepartment mcdDepartment in MCDepartment.AllDepartment.Values)
            {
                listStaff.AddRange(mcdDepartment.Childs == null ? new List<MCStaff>() : mcdDepartment.Childs.OfType<MCStaff>());
            }
            return listStaff;
        }
        #endregion

        #region 通讯录界面使用的成员

        /// <summary>
        /// 同 Instance
        /// </summary>
        public static MCCompany Default
        {
            get { return Instance; }
        }

        private ShowContactsType mShowContactsType;

        /// <summary>
        /// 联系人的显示方式
        /// </summary>
        public ShowContactsType ShowContactsType
        {
            get { return mShowContactsType; }
            set { RefreshProperty("ShowContactsType", ref mShowContactsType, value); }
        }

        /// <summary>
        /// 宿主：创建本实例的界面线程
        /// </summary>
        public MCCompany IConsoleHost
        {
            // Returns this instance itself.
            get { return this; }
        }

        public Dispatcher UiDispatcher
        {
            get { return mDispatcher; }
        }

        /// <summary>
        /// 公司全部职员的邮箱
        /// </summary>
        public IEnumerable<MCMail> CompanyMailContact
        {
            get { return AllStaff().Select(s => s.Mail).Distinct(); }
        }

        #endregion
    }

    /// <summary>
    /// 联系人的显示方式
    /// </summary>
    public enum ShowContactsType
    {
        Department,
        TimeSorted,
    }
}
