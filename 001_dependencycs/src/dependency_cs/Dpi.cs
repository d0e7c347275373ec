using System;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Tools
{
    public static class Dpi
    {
        private static double defaultDpi;

        private static double dpiX;

        private static double dpiY;

        [DllImport("user32.dll", EntryPoint = "GetDC")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "ReleaseDC")]
        public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDc);

        [DllImport("gdi32.dll", EntryPoint = "CreateDC")]
        public static extern IntPtr CreateDC(string lpszDriver, string lpszDevice, string lpszOutput, long lpInitData);

        [DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")]
        public static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

		public static double DefaultDpi
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return default(double);
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { }
        }

        public static double DpiX
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return default(double);
            } 
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { }
        }

        public static double DpiY
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return default(double);
            } 
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static Dpi()
        {
            defaultDpi = 96d;
            dpiX = DefaultDpi;
            dpiY = DefaultDpi;
            IntPtr intPtr = IntPtr.Zero;
            int num = 96;
            int num2 = 96;
            bool flag = false;
            try
            {
                intPtr = GetDC(IntPtr.Zero);
                num= GetDeviceCaps(intPtr, 88);
                num2 = GetDeviceCaps(intPtr, 90);
                flag = true;
            }
            catch (Exception e)
            {
                AppLog.Exception("Dpi", "GetDeviceCaps", e);
            }
            finally
            {
                ReleaseDC(IntPtr.Zero, intPtr);
            }
            if (flag)
            {
                DpiX = num;
                DpiY = num2;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static double ToWPFPointX(int inPixelX)
        {
            return default(double);

        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static double ToWPFPointY(int inPointY)
        {
            return default(double);

        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static double ToWPFPoint(int inPoint)
        {
            return default(double);

        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static double ToWPFPointX(double dbPixelX)
        {
            return default(double);

        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static double ToWPFPointY(double dbPointY)
        {
            return default(double);

        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static double ToWPFPoint(double dbPoint)
        {
            return default(double);

        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static System.Windows.Point ToWPFPoint(System.Drawing.Point pnWF)
        {
            return default(System.Windows.Point);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static System.Windows.Point ToWPFPoint(System.Windows.Point pnWF)
        {
            return default(System.Windows.Point);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static System.Windows.Size ToWPFSize(System.Drawing.Size szWF)
        {
            return default(System.Windows.Size);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static System.Windows.Rect ToWPFRectangle(System.Drawing.Rectangle rectWF)
        {
            return default(System.Windows.Rect);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int ToWFPointX(double dbPointX)
        {
            return default(int);

        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int ToWFPointY(double dbPointY)
        {
            return default(int);

        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static double ToWFPoint(double dbPixel)
        {
            return default(double);

        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static System.Drawing.Point ToWFPoint(System.Windows.Point pnWPF)
        {
            return default(System.Drawing.Point);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static System.Drawing.Size ToWFSize(System.Windows.Size szWPF)
        {
            return default(System.Drawing.Size);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static System.Drawing.Rectangle ToWFRectangle(System.Windows.Rect rectWPF)
        {
            return default(System.Drawing.Rectangle);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static System.Windows.Point ConvertToPoint(System.Drawing.Point pnWF)
        {
            return default(System.Windows.Point);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static System.Drawing.Point ConvertToPoint(System.Windows.Point pnWF)
        {
            return default(System.Drawing.Point);
        }
    }
}
