using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SydaRix
{
    /// <summary>
    /// 画刷
    /// </summary>
    public static class BrushManager
    {
        /// <summary>
        /// 图形填充为从 strFrom 到 strTo（十六进制 RGB）的渐变，dbStart、dbEnd 为纵向的起止
        /// </summary>
        public static void GetLinearBrush(Shape shape, string strFrom, string strTo, double dbStart, double dbEnd)
        {
            shape.Fill = new LinearGradientBrush((Color)ColorConverter.ConvertFromString("#" + strFrom), (Color)ColorConverter.ConvertFromString("#" + strTo), new Point(0, dbStart), new Point(0, dbEnd));
        }
    }

    /// <summary>
    /// 会话信息窗口：显示或隐藏时通知会话名
    /// </summary>
    public static class ChatInfoWindow
    {
        public static event EventHandler IsShowChanged;
    }

    public static class FollowWindowHandle
    {
        [DllImport("user32.dll")]
        public static extern bool IsWindow(IntPtr hWnd);
    }
}
