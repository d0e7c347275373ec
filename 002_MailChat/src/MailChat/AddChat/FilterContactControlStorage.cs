using System.Collections.Generic;
using System.Linq;
using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 搜索结果的来源与当前显示的各列表
    /// </summary>
    public partial class FilterContactControl
    {
        private readonly SqlConfigStorage mSqlConfigStorage = new SqlConfigStorage();
        private readonly SqlMailStorage mSqlMailStorage = new SqlMailStorage();
        private readonly SqlSelectedMailStorage mSqlSelectedMailStorage = new SqlSelectedMailStorage();
        private readonly SqlGroupStorage mSqlGroupStorage = new SqlGroupStorage();
        private readonly SqlDepartmentStorage mSqlDepartmentStorage = new SqlDepartmentStorage();

        /// <summary>
        /// 用上下键预览中的邮箱
        /// </summary>
        private MCMail mCurrentPreviewMail;

        private List<MCMail> GetListMailItemSource()
        {
            return (lvAddMail.ItemsSource as IEnumerable<MCMail> ?? new List<MCMail>()).Concat(lvMail.ItemsSource as IEnumerable<MCMail> ?? new List<MCMail>()).ToList();
        }

        private List<MCGroup> GetListGroupItemSource()
        {
            return (lvGroup.ItemsSource as IEnumerable<MCGroup> ?? new List<MCGroup>()).ToList();
        }

        private List<MCDepartment> GetListDepartmentItemSource()
        {
            return (lvDepartment.ItemsSource as IEnumerable<MCDepartment> ?? new List<MCDepartment>()).ToList();
        }
    }
}
