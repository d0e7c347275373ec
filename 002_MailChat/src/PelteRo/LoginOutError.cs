namespace PelteRo
{
    /// <summary>
    /// 退出登录的原因
    /// </summary>
    public enum LoginOutError
    {
        None,
        Error,
    }
}
