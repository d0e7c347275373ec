namespace MailChat
{
    /// <summary>
    /// 离职员工的头像样式
    /// </summary>
    public static class EmployeeQuittedIcon
    {
        public const string NAME_ARROW = "arrow";
    }
}
