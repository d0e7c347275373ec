/*
 * Control that shows a department's name, staff count and staff from its DataContext. Its button
 * opens the add-chat dialog for that department.
 */
using System.Windows;
using System.Windows.Controls;


using MailChatControl;
using System.Web;

namespace MailChat
{
    public partial class DepartmentInfoControl : UserControlMC
    {
        public DepartmentInfoControl()
        {
            InitializeComponent();
        }

        private void btnChat_Click(object sender, RoutedEventArgs e)
        {
            // The owning DepartmentInfoWindow supplies the department. The new chat reuses the
            // department's ID and name, so AddChatWindow preselects that department and uses its
            // add texts. The info window closes only after the modal dialog returns.
            DepartmentInfoWindow difWindow = (DepartmentInfoWindow) WindowMC.GetWindowOwned(this);

            if (difWindow != null)
            {
                MCChat mccChat = new MCChat();

                mccChat.ID = difWindow.Department.ID;
                mccChat.Name = difWindow.Department.Name;

                AddChatWindow.ShowAddChat(mccChat);

                difWindow.Close();

            }
        }

        /// <summary>
        /// 部门的职员数
        /// </summary>
        public int DataCount
        {
            // Each getter falls back to 0, an empty name or an empty staff array when DataContext
            // is not an MCDepartment.
            get { return DataContext is MCDepartment ? ((MCDepartment)DataContext).StaffCount : 0; }
        }

        /// <summary>
        /// 部门名称
        /// </summary>
        public string Title
        {
            get { return DataContext is MCDepartment ? ((MCDepartment)DataContext).Name : ""; }
        }

        /// <summary>
        /// 部门的职员
        /// </summary>
        public System.Collections.Generic.IEnumerable<MCStaff> MCDepartmentItem
        {
            get { return DataContext is MCDepartment ? ((MCDepartment)DataContext).MCDepartmentItem : new MCStaff[0]; }
        }
    }
}
