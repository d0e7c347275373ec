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
                return defaultDpi;
            }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { defaultDpi = value; }
        }

        public static double DpiX
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return dpiX;
            } 
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { dpiX = value; }
        }

        public static double DpiY
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return dpiY;
            } 
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { dpiY = value; }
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
            return inPixelX * DefaultDpi / DpiX;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static double ToWPFPointY(int inPointY)
        {
            return inPointY * DefaultDpi / DpiY;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static double ToWPFPoint(int inPoint)
        {
            return inPoint * DefaultDpi / DpiX;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static double ToWPFPointX(double dbPixelX)
        {
            return dbPixelX * DefaultDpi / DpiX;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static double ToWPFPointY(double dbPointY)
        {
            return dbPointY * DefaultDpi / DpiY;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static double ToWPFPoint(double dbPoint)
        {
            return dbPoint * DefaultDpi / DpiX;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static System.Windows.Point ToWPFPoint(System.Drawing.Point pnWF)
        {
            return new System.Windows.Point(ToWPFPointX(pnWF.X), ToWPFPointY(pnWF.Y));
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static System.Windows.Point ToWPFPoint(System.Windows.Point pnWF)
        {
            return new System.Windows.Point(ToWPFPointX(pnWF.X), ToWPFPointY(pnWF.Y));
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static System.Windows.Size ToWPFSize(System.Drawing.Size szWF)
        {
            return new System.Windows.Size(ToWPFPointX(szWF.Width), ToWPFPointY(szWF.Height));
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static System.Windows.Rect ToWPFRectangle(System.Drawing.Rectangle rectWF)
        {
            return new System.Windows.Rect(ToWPFPointX(rectWF.X), ToWPFPointY(rectWF.Y), ToWPFPointX(rectWF.Width), ToWPFPointY(rectWF.Height));
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int ToWFPointX(double dbPointX)
        {
            return (int) Math.Round(dbPointX * DpiX / DefaultDpi);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static int ToWFPointY(double dbPointY)
        {
            return (int) Math.Round(dbPointY * DpiY / DefaultDpi);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static double ToWFPoint(double dbPixel)
        {
            return dbPixel * DpiX / DefaultDpi;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static System.Drawing.Point ToWFPoint(System.Windows.Point pnWPF)
        {
            return new System.Drawing.Point(ToWFPointX(pnWPF.X), ToWFPointY(pnWPF.Y));
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static System.Drawing.Size ToWFSize(System.Windows.Size szWPF)
        {
            return new System.Drawing.Size(ToWFPointX(szWPF.Width), ToWFPointY(szWPF.Height));
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static System.Drawing.Rectangle ToWFRectangle(System.Windows.Rect rectWPF)
        {
            return new System.Drawing.Rectangle(ToWFPointX(rectWPF.X), ToWFPointY(rectWPF.Y), ToWFPointX(rectWPF.Width), ToWFPointY(rectWPF.Height));
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static System.Windows.Point ConvertToPoint(System.Drawing.Point pnWF)
        {
            return new System.Windows.Point(pnWF.X, pnWF.Y);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static System.Drawing.Point ConvertToPoint(System.Windows.Point pnWF)
        {
            return new System.Drawing.Point((int) pnWF.X, (int) pnWF.Y);
        }
    }
}
