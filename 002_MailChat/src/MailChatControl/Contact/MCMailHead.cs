namespace MailChatControl
{
    /// <summary>
    /// 邮箱的通讯录抬头：部门、具体部门、职位
    /// </summary>
    public class MCMailHead
    {
        private string mDepartmentName;
        public string DepartmentName
        {
            get { return mDepartmentName; }
            set { mDepartmentName = value; }
        }

        private string mSpecificDepartment;
        public string SpecificDepartment
        {
            get { return mSpecificDepartment; }
            set { mSpecificDepartment = value; }
        }

        private string mPosition;
        public string Position
        {
            get { return mPosition; }
            set { mPosition = value; }
        }
    }
}
