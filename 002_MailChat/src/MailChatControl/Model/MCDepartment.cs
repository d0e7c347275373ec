/*
 * Models a department node in the contact tree. Parse builds departments from server JSON and
 * caches them by Id in a process-wide static dictionary, so each Id maps to one shared object. The
 * inherited Childs collection mixes sub-departments and staff. GetStaff walks it recursively,
 * GetStaffMail reduces the result to distinct mail addresses, and MCDepartmentItem exposes only
 * the direct staff. Filter and SpellCode support searching by Id, name fragment or pinyin
 * initials.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MailChatControl
{
    public class MCDepartment : EISContactTreeViewItem
    {
        /// <summary>
        /// mId backs both Id and the read-only ID, so the two always return the same value.
        /// </summary>
        private string mId = string.Empty;
        /// <summary>
        /// 部门编号
        /// </summary>
        public string Id
        {
            get { return mId; }
            set { mId = value; }
        }

        /// <summary>
        /// 部门编号（同 Id）
        /// </summary>
        public string ID
        {
            get { return mId; }
        }

        private string mName = string.Empty;
        /// <summary>
        /// 部门名称
        /// </summary>
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        private string mSuperiorId = string.Empty;
        /// <summary>
        /// 上级部门ID
        /// </summary>
        public string SuperiorId
        {
            get { return mSuperiorId; }
            set { mSuperiorId = value; }
        }

        private int mStaffCount = 0;
        /// <summary>
        /// 职员数
        /// </summary>
        public int StaffCount
        {
            get { return mStaffCount; }
            set { mStaffCount = value; }
        }

        private int mChildDepartmentCount = 0;
        /// <summary>
        /// 子部门数
        /// </summary>
        public int ChildDepartmentCount
        {
            get { return mChildDepartmentCount; }
            set { mChildDepartmentCount = value; }
        }

        /// <summary>
        /// Every department returns the one shared MCIcon.DefaultDepartment instance, so changing
        /// that icon's fields affects the icon of all departments.
        /// </summary>
        public MCIcon Icon { get { return MCIcon.DefaultDepartment; } }

        private string mTag;
        /// <summary>
        /// 界面标记（如搜索结果中选中时为 "Blue"）
        /// </summary>
        public string Tag
        {
            get { return mTag; }
            // Only Tag goes through RefreshProperty, which passes its property name, so bound
            // views hear about a change of the selection mark; the other setters here assign
            // without notifying.
            set { RefreshProperty("Tag", ref mTag, value); }
        }

        private string mDeartmentLevel;
        /// <summary>
        /// 部门级别
        /// </summary>
        public string DeartmentLevel
        {
            get { return mDeartmentLevel; }
            set { mDeartmentLevel = value; }
        }

        /// <summary>
        /// 名称简拼
        /// </summary>
        public string SpellCode
        {
            // Computed on every read from the current Name, so it follows renames without being
            // stored; Filter compares the whole filter text to it for exact equality.
            get { return StringHelper.GetJianPinMCMail(StringHelper.GetPinyin(Name))[0]; }
        }

        private bool mIsDepartment = true;
        /// <summary>
        /// 是否是部门
        /// </summary>
        public bool IsDepartment
        {
            get { return mIsDepartment; }
            set { mIsDepartment = value; }
        }

        /// <summary>
        /// 职员数显示文本
        /// </summary>
        public string StaffCountString
        {
            get
            {
                // Zero and negative counts both give the no-staff text; a count of 12 gives
                // （共12人）.
                if (StaffCount <= 0)
                    return "（无职员）";
                else
                    return "（共" + StaffCount + "人）";
            }
        }

        /// <summary>
        /// Static and reachable through AllDepartment, so every caller shares one Id-to-department
        /// map; Parse both reads it and fills it.
        /// </summary>
        private static Dictionary<string, MCDepartment> mAllDepartment = new Dictionary<string, MCDepartment>();
        /// <summary>
        /// 所有存储过的部门
        /// </summary>
        public static Dictionary<string, MCDepartment> AllDepartment { get { return mAllDepartment; } }

        /// <summary>
        /// 解析Json
        /// </summary>
        /// <param name="joStaff"></param>
        /// <returns></returns>
        public static MCDepartment Parse(Newtonsoft.Json.Linq.JObject joStaff)
        {
            // A cached entry wins: a second Parse with the same Id returns the first object
            // unchanged, ignoring any newer Name or counts in the JSON. A missing Id, Name,
            // StaffCount, ChildDepartmentCount or SuperiorId key, or a non-numeric count, makes
            // the lookup or int.Parse throw; only Level may be absent.
            if (joStaff == null)
                return null;

            if (mAllDepartment.ContainsKey(joStaff["Id"].ToString()))
                return mAllDepartment[joStaff["Id"].ToString()];

            var mcDepartment = new MCDepartment();
            mcDepartment.Id = joStaff["Id"].ToString();
            mcDepartment.Name = joStaff["Name"].ToString();
            mcDepartment.StaffCount = int.Parse(joStaff["StaffCount"].ToString());
            mcDepartment.ChildDepartmentCount = int.Parse(joStaff["ChildDepartmentCount"].ToString());
            mcDepartment.SuperiorId = joStaff["SuperiorId"].ToString();

            if (joStaff["Level"] != null)
                mcDepartment.DeartmentLevel = joStaff["Level"].ToString();

            // Checked again before Add, because Dictionary.Add throws on a duplicate key.
            if (!mAllDepartment.ContainsKey(mcDepartment.Id))
                mAllDepartment.Add(mcDepartment.Id, mcDepartment);

            return mcDepartment;
        }

        /// <summary>
        /// 获取职员列表
        /// </summary>
        /// <returns></returns>
        public List<MCStaff> GetStaff()
        {
            // Depth-first flattening: sub-departments contribute their staff at any depth, and
            // child types other than department or staff are skipped. A staff object placed under
            // two departments appears twice in the result.
            List<MCStaff> listStaff = new List<MCStaff>();
            if (Childs != null)
            {
                foreach (EISContactTreeViewItem ctviChild in Childs)
                {
                    MCDepartment mcdChild = ctviChild as MCDepartment;
                    if (mcdChild != null)
                        listStaff.AddRange(mcdChild.GetStaff());
                    else if (ctviChild is MCStaff)
                        listStaff.Add((MCStaff)ctviChild);
                }
            }
            return listStaff;
        }

        /// <summary>
        /// 获取员工的邮箱
        /// </summary>
        /// <returns></returns>
        public List<MCMail> GetStaffMail()
        {
            // Distinct relies on MCMail's own equality to drop repeats such as the same person
            // reached through two sub-departments.
            return GetStaff().Select(s => s.Mail).Distinct().ToList();
        }

        /// <summary>
        /// 是否可以过滤
        /// </summary>
        /// <param name="strFilter"></param>
        /// <returns></returns>
        public bool Filter(string strFilter)
        {
            // An empty filter matches every department. Otherwise Id and SpellCode must equal the
            // filter exactly, while Name only has to contain it, using an ordinal, case-sensitive
            // comparison.
            if (strFilter == string.Empty)
                return true;

            return Id == strFilter || Name.Contains(strFilter) || SpellCode == strFilter;
        }

        /// <summary>
        /// 部门的职员
        /// </summary>
        public IEnumerable<MCStaff> MCDepartmentItem
        {
            // Lists only direct staff children, unlike GetStaff, which also descends into
            // sub-departments. A null Childs yields an empty sequence rather than null.
            get { return Childs == null ? Enumerable.Empty<MCStaff>() : Childs.OfType<MCStaff>(); }
        }
    }
}
