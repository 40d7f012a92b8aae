using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using SDRSharp.Radio;

namespace SDRSharp.PanView
{
    /// <summary>
    /// Class representing a native GDI bitmap for high performance graphics rendering
    /// </summary>
    public class NativeBitmap : IDisposable
    {

        private IntPtr _hbm;
        private IntPtr _cdc;
        private IntPtr _hdc;
        private IntPtr _hwnd;
        private Graphics _graphics;
        private int _width;
        private int _height;
        private bool _disposed = false;

        /// <summary>
        /// Finalizes an instance of the <see cref="NativeBitmap"/> class
        /// </summary>
        ~NativeBitmap()
        {
            // The finalizer runs the same cleanup as Dispose, because every resource here is an
            // unmanaged GDI handle.
            Dispose(false);
        }

        /// <summary>
        /// Gets a value indicating whether this instance disposed
        /// </summary>
        public bool Disposed
        {
            get { return _disposed; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NativeBitmap"/> class with dimensions of prototype UI control
        /// </summary>
        /// <param name="prototype">The prototype UI control used for copying graphics rendering attribute and dimensions</param>
        public NativeBitmap(Control prototype) : this(prototype, prototype.ClientRectangle.Width, prototype.ClientRectangle.Height)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NativeBitmap"/> class with dimensions of prototype UI control, overriding
        /// width and height with provided values
        /// </summary>
        /// <param name="prototype">The prototype UI control used for copying graphics rendering attribute and if unspecified
        /// width and height</param>
        /// <param name="width">The width of bitmap</param>
        /// <param name="height">The height of bitmap</param>
        public NativeBitmap(Control prototype, int width, int height) : this(BitmapHelper.GetDC(prototype.Handle), width, height)
        {
            // Set after the chained constructor has run; a non-zero _hwnd marks _hdc as a window
            // DC from GetDC that this instance owns and must release in Dispose.
            _hwnd = prototype.Handle;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NativeBitmap"/> class
        /// </summary>
        /// <param name="hdc">The graphics context used for copying graphics rendering attribute</param>
        /// <param name="width">The width of bitmap</param>
        /// <param name="height">The height of bitmap</param>
        public NativeBitmap(IntPtr hdc, int width, int height)
        {
            _width = width;
            _height = height;
            _hdc = hdc;
            // The bitmap is made compatible with the source DC rather than with _cdc, because a
            // fresh memory DC holds only a 1x1 monochrome bitmap and a bitmap made from it would
            // be monochrome.
            _hbm = BitmapHelper.CreateCompatibleBitmap(_hdc,
                                                       _width,
                                                       _height);
            _cdc = BitmapHelper.CreateCompatibleDC(_hdc);
            // The bitmap must be selected into the memory DC before the Graphics is created, or
            // drawing would land on the DC's default 1x1 bitmap.
            BitmapHelper.SelectObject(_cdc, _hbm);
            _graphics = Graphics.FromHdc(_cdc);
            Utils.ConfigureGraphics(_graphics, false);
        }

        /// <summary>
        /// Gets the <see cref="System.Drawing.Graphics"/> associated with this <see cref="NativeBitmap"/>
        /// </summary>
        public Graphics Graphics
        {
            get { return _graphics; }
        }

        /// <summary>
        /// Gets the device context associated with this <see cref="NativeBitmap"/>
        /// </summary>
        public IntPtr HDC
        {
            get { return _cdc; }
        }

        /// <summary>
        /// Gets the handle bitmap associated with this <see cref="NativeBitmap"/>
        /// </summary>
        public IntPtr HBitmap
        {
            get { return _hbm; }
        }

        /// <summary>
        /// Gets the width of this <see cref="NativeBitmap"/>
        /// </summary>
        public int Width
        {
            get { return _width; }
        }

        /// <summary>
        /// Gets the height of this <see cref="NativeBitmap"/>
        /// </summary>
        public int Height
        {
            get { return _height; }
        }

        /// <summary>
        /// Renders this <see cref="NativeBitmap"/> into the <see cref="Control"/> it was copied from
        /// specified coordinates
        /// </summary>
        /// <param name="x">The x-coordinate of render upper-left corner</param>
        /// <param name="y">The y-coordinate of render upper-left corner</param>
        public void Render(int x, int y)
        {
            if (_hwnd != IntPtr.Zero)
            {
                CopyTo(_hdc, x, y);
            }
        }

        /// <summary>
        /// Scroll entire bitmap by given delta coordinates
        /// </summary>
        /// <param name="dx">The x-coordinate of scroll delta</param>
        /// <param name="dy">The y-coordinate of scroll delta</param>
        public void Scroll(int dx, int dy)
        {
            // Blits the bitmap onto itself offset by (dx, dy). Only the destination rectangle is
            // written, so the strip it uncovers keeps its old pixels; with dy = 1 the top row
            // still holds the previous row 0 and has to be redrawn by the caller.
            CopyTo(this, dx, dy);
        }

        /// <summary>
        /// Copies graphics from a device context onto this <see cref="NativeBitmap"/> at specified coordinates
        /// </summary>
        /// <param name="hdc">The device context to copy from</param>
        /// <param name="x">The x-coordinate of upper-left corner</param>
        /// <param name="y">The y-coordinate of upper-left corner</param>
        public void CopyFrom(IntPtr hdc, int x, int y)
        {
            // Reads a region the size of this bitmap from (0, 0) of hdc and places it at (x, y);
            // anything falling outside this bitmap is clipped.
            if (!_disposed)
            {
                BitmapHelper.BitBlt(_cdc,
                                    x, y,
                                    _width, _height,
                                    hdc,
                                    0, 0,
                                    BitmapHelper.TernaryRasterOperations.SRCCOPY);
            }
        }

        /// <summary>
        /// Copies graphics from another <see cref="NativeBitmap"/> onto this one at specified coordinates
        /// </summary>
        /// <param name="source">The <see cref="NativeBitmap"/> to copy from</param>
        /// <param name="x">The x-coordinate of upper-left corner</param>
        /// <param name="y">The y-coordinate of upper-left corner</param>
        public void CopyFrom(NativeBitmap source, int x, int y)
        {
            if (!_disposed)
            {
                BitmapHelper.BitBlt(_cdc,
                                    x, y,
                                    source._width, source._height,
                                    source._cdc,
                                    0, 0,
                                    BitmapHelper.TernaryRasterOperations.SRCCOPY);
            }
        }

        /// <summary>
        /// Copies graphics from another <see cref="System.Drawing.Graphics"/> onto this 
        /// <see cref="NativeBitmap"/> at specified coordinates
        /// </summary>
        /// <param name="graphics">The <see cref="System.Drawing.Graphics"/> to copy from</param>
        /// <param name="x">The x-coordinate of upper-left corner</param>
        /// <param name="y">The y-coordinate of upper-left corner</param>
        public void CopyFrom(Graphics graphics, int x, int y)
        {
            if (!_disposed)
            {
                // While the HDC is held the Graphics cannot be drawn on, so it has to be released
                // before the Graphics is used again.
                IntPtr hdc = graphics.GetHdc();
                CopyFrom(hdc, x, y);
                graphics.ReleaseHdc(hdc);
            }
        }

        /// <summary>
        /// Copies graphics from this <see cref="NativeBitmap"/> onto a device context at specified coordinates
        /// </summary>
        /// <param name="hdc">The device context to copy onto</param>
        /// <param name="x">The x-coordinate of upper-left corner</param>
        /// <param name="y">The y-coordinate of upper-left corner</param>
        public void CopyTo(IntPtr hdc, int x, int y)
        {
            if (!_disposed)
            {
                BitmapHelper.BitBlt(hdc,
                                    x, y,
                                    _width, _height,
                                    _cdc,
                                    0, 0,
                                    BitmapHelper.TernaryRasterOperations.SRCCOPY);
            }
        }

        /// <summary>
        /// Copies graphics from this <see cref="NativeBitmap"/> onto another at specified coordinates
        /// </summary>
        /// <param name="dest">The <see cref="NativeBitmap"/> to copy onto</param>
        /// <param name="x">The x-coordinate of upper-left corner</param>
        /// <param name="y">The y-coordinate of upper-left corner</param>
        public void CopyTo(NativeBitmap dest, int x, int y)
        {
            if (!_disposed)
            {
                BitmapHelper.BitBlt(dest._cdc,
                                    x, y,
                                    _width, _height,
                                    _cdc,
                                    0, 0,
                                    BitmapHelper.TernaryRasterOperations.SRCCOPY);
            }
        }

        /// <summary>
        /// Copies graphics from this <see cref="NativeBitmap"/> onto a <see cref="System.Drawing.Graphics"/> at specified coordinates
        /// </summary>
        /// <param name="graphics">The <see cref="System.Drawing.Graphics"/> to copy onto</param>
        /// <param name="x">The x-coordinate of upper-left corner</param>
        /// <param name="y">The y-coordinate of upper-left corner</param>
        public void CopyTo(Graphics graphics, int x, int y)
        {
            if (!_disposed)
            {
                IntPtr hdc = graphics.GetHdc();
                CopyTo(hdc, x, y);
                graphics.ReleaseHdc(hdc);
            }
        }

        /// <summary>
        /// Sets the color of the specified pixel in this <see cref="NativeBitmap"/> to the specified color
        /// </summary>
        /// <param name="x">The x-coordinate of pixel</param>
        /// <param name="y">The y-coordinate of pixel</param>
        /// <param name="color">The <see cref="System.Drawing.Color"/> to set</param>
        public void SetPixel(int x, int y, Color color)
        {
            BitmapHelper.SetPixel(_cdc,
                                  x, y,
                                  BitmapHelper.ToNativeRGB(color));
        }

        /// <summary>
        /// Draws lines specified by points in this <see cref="NativeBitmap"/> using provided color
        /// </summary>
        /// <param name="points">The array of points to connect with lines</param>
        /// <param name="color">The <see cref="System.Drawing.Color"/> used for the line</param>
        public unsafe void DrawLines(Point[] points, Color color)
        {
            BitmapHelper.POINT[] pts = new BitmapHelper.POINT[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                pts[i] = points[i];
            }

            // The stock DC pen takes its colour from SetDCPenColor, so it is selected first; the
            // previous object is kept to be restored afterwards.
            IntPtr origObject = BitmapHelper.SelectObject(_cdc, BitmapHelper.GetStockObject(BitmapHelper.StockObjects.DC_PEN));
            BitmapHelper.SetDCPenColor(_cdc, BitmapHelper.ToNativeRGB(color));

            // points must hold at least one element, since p[0] is read to set the start position.
            // PolylineTo then draws from there through every point, so the first segment has zero
            // length.
            fixed (BitmapHelper.POINT* p = pts)
            {
                BitmapHelper.MoveToEx(_cdc, p[0].X, p[0].Y, IntPtr.Zero);
                BitmapHelper.PolylineTo(_cdc, p, (uint)pts.Length);
            }

            // Restores the pen that was selected before, so later drawing on _cdc is unaffected by
            // this call.
            BitmapHelper.SelectObject(_cdc, origObject);
        }

        /// <summary>
        /// Fills the interior of a polygon defined by an array of points in this <see cref="NativeBitmap"/> 
        /// using provided color
        /// </summary>
        /// <param name="points">The array of points that represent the vertices of the polygon</param>
        /// <param name="color">The <see cref="System.Drawing.Color"/> used to fill the polygon</param>
        public unsafe void FillPolygon(Point[] points, Color color)
        {
            BitmapHelper.POINT[] pts = new BitmapHelper.POINT[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                pts[i] = points[i];
            }

            // Only the fill uses the DC brush colour; Polygon draws the outline with whatever pen
            // is currently selected in _cdc.
            IntPtr origObject = BitmapHelper.SelectObject(_cdc, BitmapHelper.GetStockObject(BitmapHelper.StockObjects.DC_BRUSH));
            BitmapHelper.SetDCBrushColor(_cdc, BitmapHelper.ToNativeRGB(color));

            fixed (BitmapHelper.POINT* p = pts)
            {
                BitmapHelper.Polygon(_cdc, p, points.Length);
            }

            BitmapHelper.SelectObject(_cdc, origObject);
        }

        /// <summary>
        /// Fills the interior of a rectangle specified by a pair of points, a size in this <see cref="NativeBitmap"/>
        /// using the specified color
        /// </summary>
        /// <param name="x">The x-coordinate of upper-left corner of rectangle</param>
        /// <param name="y">The y-coordinate of upper-left corner of rectangle</param>
        /// <param name="width">The width of rectangle</param>
        /// <param name="height">The height of rectangle</param>
        /// <param name="color">The <see cref="System.Drawing.Color"/> used to fill the rectangle</param>
        public void FillRectangle(int x, int y, int width, int height, Color color)
        {
            BitmapHelper.RECT rc = new BitmapHelper.RECT();
            rc.Left = x;
            rc.Top = y;
            // FillRect leaves out the right and bottom edges, so one is added to make the size
            // inclusive. For example x = 5 with width = 10 gives Right = 16 and fills columns 5
            // through 15, which is 11 pixels; a width of 0 still fills one column.
            rc.Right = x + width + 1;
            rc.Bottom = y + height + 1;

            // The stock DC brush is passed directly rather than selected, and FillRect paints with
            // the colour set by SetDCBrushColor.
            IntPtr hBrush = BitmapHelper.GetStockObject(BitmapHelper.StockObjects.DC_BRUSH);
            BitmapHelper.SetDCBrushColor(_cdc, BitmapHelper.ToNativeRGB(color));
            BitmapHelper.FillRect(_cdc, rc, hBrush);
        }

        /// <summary>
        /// Draws the outline of a rectangle specified by a pair of points, a size in this <see cref="NativeBitmap"/>
        /// using the specified color
        /// </summary>
        /// <param name="x">The x-coordinate of upper-left corner of rectangle</param>
        /// <param name="y">The y-coordinate of upper-left corner of rectangle</param>
        /// <param name="width">The width of rectangle</param>
        /// <param name="height">The height of rectangle</param>
        /// <param name="color">The <see cref="System.Drawing.Color"/> used for the outline of the rectangle</param>
        public void DrawRectangle(int x, int y, int width, int height, Color color)
        {
            BitmapHelper.RECT rc = new BitmapHelper.RECT();
            rc.Left = x;
            rc.Top = y;
            // Uses the same inclusive convention as FillRectangle, so the one-pixel frame covers
            // width + 1 by height + 1 pixels.
            rc.Right = x + width + 1;
            rc.Bottom = y + height + 1;

            IntPtr hBrush = BitmapHelper.GetStockObject(BitmapHelper.StockObjects.DC_BRUSH);
            BitmapHelper.SetDCBrushColor(_cdc, BitmapHelper.ToNativeRGB(color));
            BitmapHelper.FrameRect(_cdc, rc, hBrush);
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the 
        /// <see cref="NativeBitmap"/> is reclaimed by garbage collection
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // The Graphics was created from _cdc, so it is disposed before the DC and bitmap
                // are deleted.
                _graphics.Dispose();
                BitmapHelper.DeleteDC(_cdc);
                BitmapHelper.DeleteObject(_hbm);
                _hbm = IntPtr.Zero;
                _cdc = IntPtr.Zero;

                // Only a DC obtained through GetDC for a window is released. A DC that a caller
                // passed in is left open for that caller to release.
                if (_hwnd != IntPtr.Zero)
                {
                    BitmapHelper.ReleaseDC(_hwnd, _hdc);
                    _hdc = IntPtr.Zero;
                }

                // Set last so that a repeated Dispose call, or the finalizer running after
                // Dispose, skips the cleanup and does not free the handles twice.
                _disposed = true;
            }
        }

        /// <summary>
        /// Releases all resource used by the <see cref="NativeBitmap"/>
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
