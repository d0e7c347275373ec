using MailChatControl;

namespace MailChat
{
    /// <summary>
    /// 部门信息窗口
    /// </summary>
    public class DepartmentInfoWindow : WindowMC
    {
        public DepartmentInfoWindow(MCDepartment mcdDepartment)
        {
            Department = mcdDepartment;
            Title = mcdDepartment.Name;
            Content = new DepartmentInfoControl() { DataContext = mcdDepartment };
        }

        public MCDepartment Department { get; private set; }
    }
}
