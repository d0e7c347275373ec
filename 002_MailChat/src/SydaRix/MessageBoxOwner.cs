namespace SydaRix
{
    /// <summary>
    /// 消息框的所有者窗口
    /// </summary>
    public enum MessageBoxOwner
    {
        MainWindow,
        SydaRixWindow,
        EPWindow
    }
}
