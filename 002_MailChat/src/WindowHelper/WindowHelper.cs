/*
 * Declares an extension class on WPF Window with a P/Invoke binding to the Win32 SetWindowPos
 * function; both SetBounds overloads have empty bodies and leave the window unchanged.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
namespace SydaRix
{
    public static class WindowHelper
    {
        //定义DLL文件中的SetWindowPos方法

        [DllImport("user32", EntryPoint = "SetWindowPos")]
        private static extern bool SetWindowPos(
                      IntPtr hWnd,
                      IntPtr hWndInsertAfter,
                      int x,
                      int y,
                      int cx,
                      int cy,
                      uint uFlags);

        public static void SetBounds(this Window win, Rect rect)
        {



        }


        /// <summary>
        /// Overload that also takes a native window handle.
        /// </summary>
        public static void SetBounds(this Window win,IntPtr _handle, Rect rect)
        {

        }
    }

}
