using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Runtime.InteropServices;

namespace MailChat
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class ResizingWindow : WindowMC
    {
        #region Resize messages

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        #endregion Resize messages

        #region Cursors

        private static Dictionary<ResizeDirection, Cursor> mCursors = new Dictionary<ResizeDirection, Cursor>()
        {
            { ResizeDirection.Top,          Cursors.SizeNS },
            { ResizeDirection.Bottom,       Cursors.SizeNS },
            { ResizeDirection.Left,         Cursors.SizeWE },
            { ResizeDirection.Right,        Cursors.SizeWE },
            { ResizeDirection.TopLeft,      Cursors.SizeNWSE },
            { ResizeDirection.BottomRight,  Cursors.SizeNWSE },
            { ResizeDirection.TopRight,     Cursors.SizeNESW },
            { ResizeDirection.BottomLeft,   Cursors.SizeNESW },
        };

        #endregion Cursors

        private bool mCanResize = true;
        private HwndSource _HwndSource;

        /// <summary>
        /// Get or set the windows ability to resize.
        /// </summary>
        public bool CanResize
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return true; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { }
        }

        /// <summary>
        /// Create a new window.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ResizingWindow() { }

        #region Resize methods

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitResize() { }

        /// <summary>
        /// Raises the System.Windows.UIElement.MouseMove attached event reports that the
        /// mouse position has changed.
        /// </summary>
        /// <param name="e">The event data.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Window_MouseMove(object sender, MouseEventArgs e) { }

        /// <summary>
        /// Raises the System.Windows.UIElement.MouseDown attached event reports that the mouse
        /// button has been pressed down.
        /// </summary>
        /// <param name="e">The event data.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ResizePressed(object sender, MouseEventArgs e) { }

        /// <summary>
        /// Perform an action related to the resizing direction.
        /// </summary>
        /// <param name="direction">The resizing direction.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ResizeWindow(ResizeDirection direction)
        {
        }

        #endregion Resize methods
    }
}
