/*
 * A group in the personal contact tree, holding its member mails both in MailsList and as
 * MCContact child nodes. Groups are kept in a static registry keyed by Id, so parsing the same Id
 * again updates the existing group instead of creating another, and tree nodes survive repeated
 * refreshes. AddMail keeps the list and the children in step, and during a refresh it re-confirms
 * existing contacts so they are not dropped.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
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
        /// <summary>
        /// Shared by all parses and not cleared in this code, so a group that drops out of the tree
        /// remains in it.
        /// </summary>
        public static Dictionary<string, MCPersonalContactGroup> mAllDepartment = new Dictionary<string, MCPersonalContactGroup>();
        private List<MCMail> mMailsList;

        /// <summary>
        /// 成员Id
        /// </summary>
        public string Id
        {
            get { return mId; }
            set { mId = value; }
        }

        /// <summary>
        /// 部门名称
        /// </summary>
        public string Name
        {
            get { return mName; }
            set { mName = value; }
        }

        /// <summary>
        /// 上级Id
        /// </summary>
        public string SuperiorId
        {
            get { return mSuperiorId; }
            set { mSuperiorId = value; }
        }

        /// <summary>
        /// 员工数量
        /// </summary>
        public int StaffCount
        {
            get { return mStaffCount; }
            set { mStaffCount = value; }
        }

        /// <summary>
        /// 子部门数量
        /// </summary>
        public int ChildDepartmentCount
        {
            get { return mChildDepartmentCount; }
            set { mChildDepartmentCount = value; }
        }

        public MCIcon Icon
        {
            get { return MCIcon.DefaultDepartment; }
        }

        /// <summary>
        /// 是部门
        /// </summary>
        public bool IsDepartment
        {
            get { return mIsDepartment; }
            set { mIsDepartment = value; }
        }

        public string StaffCountString
        {
            get
            {
                // For StaffCount 3 this gives （共3人）.
                return "（共" + StaffCount + "人）";
            }
        }

        public static Dictionary<string, MCPersonalContactGroup> AllDepartment
        {
            get
            {
                return mAllDepartment;
            }
        }

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="joStaff"></param>
        public static MCPersonalContactGroup Parse(JObject joStaff)
        {
            return Parse((string)joStaff["Id"], (string)joStaff["Name"], (string)joStaff["SuperiorId"]);
        }

        public static MCPersonalContactGroup Parse(DataRow joStaff)
        {
            // A database null in a DataRow becomes an empty string through ToString.
            return Parse(joStaff["Id"].ToString(), joStaff["Name"].ToString(), joStaff["SuperiorId"].ToString());
        }

        private static MCPersonalContactGroup Parse(string strId, string strName, string strSuperiorId)
        {
            MCPersonalContactGroup mcpcgGroup;
            // Name and SuperiorId are overwritten on every parse, while Id and MailsList stay with
            // the first object created for that Id.
            if (!mAllDepartment.TryGetValue(strId, out mcpcgGroup))
            {
                mcpcgGroup = new MCPersonalContactGroup { Id = strId, IsDepartment = true, MailsList = new List<MCMail>() };
                mAllDepartment[strId] = mcpcgGroup;
            }
            mcpcgGroup.Name = strName;
            mcpcgGroup.SuperiorId = strSuperiorId;
            return mcpcgGroup;
        }

        /// <summary>
        /// 获取部门成员
        /// </summary>
        /// <returns></returns>
        public List<MCContact> GetStaff()
        {
            return Childs == null ? new List<MCContact>() : Childs.OfType<MCContact>().ToList();
        }

        public List<MCMail> GetStaffMail()
        {
            return GetStaff().Select(c => c.Mail).ToList();
        }

        /// <summary>
        /// 按照过滤器过滤
        /// </summary>
        /// <param name="strFilter"></param>
        /// <returns></returns>
        public bool Filter(string strFilter)
        {
            // An empty filter matches every group; otherwise an exact Id, or a substring of the
            // name, matches.
            return strFilter == string.Empty || Id == strFilter || (Name ?? "").Contains(strFilter);
        }

        public List<MCMail> MailsList
        {
            get { return mMailsList; }
            set { mMailsList = value; }
        }

        public void AddMail(MCMail mcmMail)
        {
            // Contains uses the mail's equality, so adding the same mail twice creates only one
            // contact child.
            if (!mMailsList.Contains(mcmMail))
            {
                mMailsList.Add(mcmMail);
                AddChild(new MCContact { Mail = mcmMail });
            }
            else if (mNewChilds != null)
            {
                // The mail is already here, so the existing contact node is recorded as still
                // present for EndRefresh.
                mNewChilds.Add(GetStaff2(mcmMail));
            }
            // Kept equal to the list size after every call.
            StaffCount = mMailsList.Count;
        }
    }
}
