namespace Tools
{
    /// <summary>
    /// 通话类型
    /// </summary>
    public enum CallType
    {
        Internet,
        AudioPhoneCallIn,
        AudioPhoneCallOut,
        AudioMailDialIn,
        AudioMailDialOut,
    }
}
