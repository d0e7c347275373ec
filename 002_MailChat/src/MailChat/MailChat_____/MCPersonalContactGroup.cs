using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Data;

namespace MailChatControl
{
    public class MCPersonalContactGroup : PersonalContactTreeViewItem
    {
        private string mId;
        private string mName;
        private string mSuperiorId;
        private int mStaffCount;
        private int mChildDepartmentCount;
        private bool mIsDepartment;
        public static Dictionary<string, MCPersonalContactGroup> mAllDepartment = new Dictionary<string, MCPersonalContactGroup>();
        private List<MCMail> mMailsList;

        /// <summary>
        /// 成员Id
        /// </summary>
        public string Id
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// 部门名称
        /// </summary>
        public string Name
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// 上级Id
        /// </summary>
        public string SuperiorId
        {
            get { return null; }
            set { }
        }

        /// <summary>
        /// 员工数量
        /// </summary>
        public int StaffCount
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// 子部门数量
        /// </summary>
        public int ChildDepartmentCount
        {
            get { return 0; }
            set { }
        }

        public MCIcon Icon
        {
            get { return null; }
        }

        /// <summary>
        /// 是部门
        /// </summary>
        public bool IsDepartment
        {
            get { return false; }
            set { }
        }

        public string StaffCountString
        {
            get
            {
                return null;
            }
        }

        public static Dictionary<string, MCPersonalContactGroup> AllDepartment
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="joStaff"></param>
        public static MCPersonalContactGroup Parse(JObject joStaff)
        {
            return null;
        }

        public static MCPersonalContactGroup Parse(DataRow joStaff)
        {
            return null;
        }

        /// <summary>
        /// 获取部门成员
        /// </summary>
        /// <returns></returns>
        public List<MCContact> GetStaff()
        {
            return null;
        }

        public List<MCMail> GetStaffMail()
        {
            return null;
        }

        /// <summary>
        /// 按照过滤器过滤
        /// </summary>
        /// <param name="strFilter"></param>
        /// <returns></returns>
        public bool Filter(string strFilter)
        {
            return false;
        }

        public List<MCMail> MailsList
        {
            get { return null; }
            set { }
        }

        public void AddMail(MCMail mcmMail)
        { }
    }
}
