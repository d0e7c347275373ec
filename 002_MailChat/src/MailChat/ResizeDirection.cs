namespace MailChat
{
    /// <summary>
    /// 拖拽调整大小的方向（WM_SYSCOMMAND SC_SIZE 的偏移）
    /// </summary>
    public enum ResizeDirection
    {
        Left = 1,
        Right = 2,
        Top = 3,
        TopLeft = 4,
        TopRight = 5,
        Bottom = 6,
        BottomLeft = 7,
        BottomRight = 8,
    }
}
