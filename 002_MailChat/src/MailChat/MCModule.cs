namespace MailChat
{
    /// <summary>
    /// 主窗口模块
    /// </summary>
    public enum MCModule
    {
        CHAT,
        CRM,
        OA,
        MAIL,
        SETTINGS,
        NOTICE,
        NETDISK,
        SIDEBAR_OKR
    }
}
