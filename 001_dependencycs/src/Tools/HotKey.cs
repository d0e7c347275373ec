using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;    // Keys enumeration
using System.Windows.Interop;
using System.Runtime.CompilerServices;

namespace Tools
{
    public class HotKey
    {
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool RegisterHotKey(IntPtr hWnd, int id, KeyModifiers fsModifiers, Keys vk);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        [Flags()]
        public enum KeyModifiers
        {
            None = 0,
            Alt = 0x0001,
            Ctrl = 0x0002,
            Shift = 0x0004,
            WindowsKey = 0x0008
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static bool CanRegisterHotKey(IntPtr hWnd, int id, KeyModifiers fsModifiers, Keys vk)
        {
            if (!RegisterHotKey(hWnd, id, fsModifiers, vk))
            {
                return false;
            }
            UnregisterHotKey(hWnd, id);
            return true;
        }
    } 
}
