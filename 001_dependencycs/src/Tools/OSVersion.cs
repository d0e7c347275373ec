namespace Tools
{
    /// <summary>
    /// 系统版本
    /// </summary>
    public enum OSVersion
    {
        None,
        WindowsXP,
        WindowsVista,
        Windows7,
        Windows8,
        Windows81,
        Windows10,
    }
}
