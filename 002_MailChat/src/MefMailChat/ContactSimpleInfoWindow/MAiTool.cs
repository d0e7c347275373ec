using System.Windows;

namespace MailChat
{
    /// <summary>
    /// 鼠标位置
    /// </summary>
    public static class MAiTool
    {
        /// <summary>
        /// 鼠标在屏幕上的位置（与 WPF 坐标同单位）
        /// </summary>
        public static Point GetScreenMousePoint()
        {
            System.Drawing.Point pnCursor = System.Windows.Forms.Control.MousePosition;
            return Tools.Dpi.ToWPFPoint(pnCursor);
        }
    }
}
