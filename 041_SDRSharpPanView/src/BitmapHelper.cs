/*
 * Declares P/Invoke signatures for user32 and gdi32 device-context, painting, bitmap and
 * line-drawing calls, together with the enums and sequential structs they marshal. ToNativeRGB
 * turns a System.Drawing.Color into the integer colour these calls take. The class holds no state.
 * Callers own every handle they get and must release or delete it with the matching call, such as
 * GetDC with ReleaseDC, CreateCompatibleDC with DeleteDC, and a created bitmap with DeleteObject.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace SDRSharp.PanView
{
    /// <summary>
    /// The user32 and gdi32 calls of the native bitmap and the self-painted controls.
    /// </summary>
    public static unsafe class BitmapHelper
    {
        public enum TernaryRasterOperations : uint
        {
            /// <summary>
            /// BitBlt with SRCCOPY copies the source rectangle straight onto the destination.
            /// </summary>
            SRCCOPY = 0x00CC0020
        }

        public enum StockObjects
        {
            /// <summary>
            /// These stock objects take their colour from the DC, set with SetDCBrushColor or
            /// SetDCPenColor, so drawing in many colours needs no pen or brush to be created and
            /// deleted.
            /// </summary>
            DC_BRUSH = 18,
            DC_PEN = 19
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;

            /// <summary>
            /// Lets a System.Drawing.Point be passed wherever a POINT is expected. Both are two
            /// 32-bit ints, X then Y.
            /// </summary>
            public static implicit operator POINT(Point p)
            {
                return new POINT { X = p.X, Y = p.Y };
            }
        }

        /// <summary>
        /// As in GDI, FillRect and FrameRect treat Right and Bottom as exclusive.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct PAINTSTRUCT
        {
            public IntPtr hdc;
            public bool fErase;
            public RECT rcPaint;
            public bool fRestore;
            public bool fIncUpdate;
            /// <summary>
            /// The 32-byte reserved tail keeps the marshalled size equal to the Win32 struct. The
            /// bool fields marshal as 4-byte BOOLs by default.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] rgbReserved;
        }

        /// <summary>
        /// A colour as GDI's COLORREF: 0x00BBGGRR.
        /// </summary>
        public static uint ToNativeRGB(Color color)
        {
            // Example: R=0x12, G=0x34, B=0x56 gives 0x00563412. Alpha is dropped.
            return (uint)(color.R | color.G << 8 | color.B << 16);
        }

        [DllImport("user32.dll")]
        public static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        /// <summary>
        /// BeginPaint belongs inside WM_PAINT handling, and the same struct must go back to
        /// EndPaint.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr BeginPaint(IntPtr hWnd, out PAINTSTRUCT paintStruct);

        [DllImport("user32.dll")]
        public static extern bool EndPaint(IntPtr hWnd, in PAINTSTRUCT paintStruct);

        [DllImport("user32.dll")]
        public static extern int FillRect(IntPtr hDC, in RECT rect, IntPtr hBrush);

        [DllImport("user32.dll")]
        public static extern int FrameRect(IntPtr hDC, in RECT rect, IntPtr hBrush);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hDC, int width, int height);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hDC);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hDC);

        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        [DllImport("gdi32.dll")]
        public static extern IntPtr GetStockObject(StockObjects stockObject);

        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdcDest, int x, int y, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, TernaryRasterOperations rop);

        /// <summary>
        /// Returns the colour the device actually set, which can differ from the one requested.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern uint SetPixel(IntPtr hDC, int x, int y, uint color);

        [DllImport("gdi32.dll")]
        public static extern uint SetDCPenColor(IntPtr hDC, uint color);

        [DllImport("gdi32.dll")]
        public static extern uint SetDCBrushColor(IntPtr hDC, uint color);

        /// <summary>
        /// Pass IntPtr.Zero as point when the previous position is not wanted.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool MoveToEx(IntPtr hDC, int x, int y, IntPtr point);

        /// <summary>
        /// Starts at the current position set by MoveToEx and leaves the position at the last
        /// point. The points must stay pinned during the call, for example with fixed or
        /// stackalloc.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool PolylineTo(IntPtr hDC, POINT* points, uint count);

        /// <summary>
        /// Closes the outline back to the first point and fills it with the DC's selected brush.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool Polygon(IntPtr hDC, POINT* points, int count);
    }
}
