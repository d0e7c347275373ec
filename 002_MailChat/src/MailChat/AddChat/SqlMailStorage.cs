using System.Collections.Generic;
using System.Linq;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 邮箱：联系人、通讯录与个人通讯录中的；输入的是完整地址而没有找到时，作为临时用户
    /// </summary>
    public class SqlMailStorage : SqlStorage<MCMail>
    {
        protected override IEnumerable<MCMail> Find(string strFilter)
        {
            List<MCMail> listMail = MCMail.GetFilter(strFilter, 50).Concat(MCCompany.Instance.GetMailFilter(strFilter, 50)).Concat(MCPersonalContactManage.Instance.GetMailFilter(strFilter, 50)).ToList();
            if (listMail.Count == 0 && strFilter.Contains("@") && MimeKit.MailboxAddress.TryParse(strFilter, out MimeKit.MailboxAddress mbaAddress))
            {
                MCMail mcmTemp = MCMail.CreatMCMail(mbaAddress.Address);
                mcmTemp.MailType = MailType.TEMP_USER;
                listMail.Add(mcmTemp);
            }
            return listMail;
        }

        /// <summary>
        /// 选用时记下显示的名称
        /// </summary>
        public void UpdateUserName(MCMail mcmMail, string strName, bool blnSave)
        {
            if (!string.IsNullOrEmpty(strName) && mcmMail.Name != strName)
            {
                mcmMail.Name = strName;
                if (blnSave) mcmMail.RefreshDatabase();
            }
        }
    }

    /// <summary>
    /// 选用过的邮箱
    /// </summary>
    public class SqlSelectedMailStorage : SqlMailStorage
    {
    }

    /// <summary>
    /// 群：按名称查找
    /// </summary>
    public class SqlGroupStorage : SqlStorage<MCGroup>
    {
        protected override IEnumerable<MCGroup> Find(string strFilter)
        {
            return MCGroup.AllGroup.Where(g => (g.Name ?? "").Contains(strFilter) || StringHelper.GetPinyin(g.Name).Any(p => p.StartsWith(strFilter)));
        }

        public void UpdateUserName(MCGroup mcgGroup, string strName, bool blnSave)
        {
        }
    }

    /// <summary>
    /// 部门：通讯录中的
    /// </summary>
    public class SqlDepartmentStorage : SqlStorage<MCDepartment>
    {
        protected override IEnumerable<MCDepartment> Find(string strFilter)
        {
            return MCCompany.Instance.GetFilter(strFilter, 50);
        }

        public void UpdateUserName(MCDepartment mcdDepartment, string strName, bool blnSave)
        {
        }
    }

    /// <summary>
    /// 搜索结果显示哪些部分
    /// </summary>
    public class SqlConfigStorage
    {
        public bool CanDisplayFilterGroup()
        {
            return true;
        }

        public bool CanDisplayFilterDepartment()
        {
            return MCDepartment.AllDepartment.Count > 0;
        }

        public bool CanDisplayFindMail()
        {
            return true;
        }
    }
}
