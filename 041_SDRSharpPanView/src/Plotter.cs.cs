/*
 * Draws a scrolling strip chart of signal power and noise level over time into an off-screen
 * bitmap, with a dB scale in the right margin and optional time marks. Each RenderAndDraw call
 * thins incoming frames with a countdown, maps power and noise to plot rows through _dbInc, shifts
 * the bitmap left one pixel and paints the new column at the right edge, while keeping per-column
 * history in _histBuf, _noisBuf and _stampBuf. Scale changes go through drawScale, which
 * recomputes _dbInc and the tick rows and then repaints every column from that history. While the
 * mouse is inside, the main bitmap is copied to a second one that carries the cursor readout, and
 * OnPaint shows that copy instead. _bufferRect, which copyMainBuffer needs, is only set in
 * OnResize.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SDRSharp.Radio;
using System.Drawing.Imaging;
using System.Diagnostics.CodeAnalysis;

namespace SDRSharp.PanView
{
    /// <summary>
    /// Owns two same-sized 32bpp premultiplied bitmaps with a Graphics each: _buffer1 holds the
    /// chart and _buffer2 the hover copy, and both are recreated on every resize.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "GDI+ Buffers are used throughout.")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Class requires interaction with many UI elements.")]
    public class Plotter : UserControl
    {
        #region Variable Declarations

        private const float TrackingFontSize = 14.0f;
        private const float TimestampFontSize = 12.0f;
        private const int MinLogFrequency = 40; // Mininum right scale log shape to make it visible.
        private const int ScaleMargin = 30;
        private ContextMenuStrip _contextMenu;

        private Bitmap _buffer1;
        private Bitmap _buffer2;
        /// <summary>
        /// Static, so shared by every instance, as are the pens and font built below.
        /// </summary>
        private static int _gridAlpha = 255;
        private static int _freqAlpha = 100;
        /// <summary>
        /// _gridColr and the next three hold the pens' colours as packed ARGB ints, set in each
        /// constructor, so insertSignal can write them straight into locked bitmap memory.
        /// </summary>
        private static int _gridColr;
        private static int _axisColr;
        private static int _signalColr;
        private static int _noiseColr;
        private static Brush _fontBrush = new SolidBrush(Color.FromArgb(220, 220, 220));
        private static Pen _gridPen = new Pen(Color.FromArgb(_gridAlpha, 100, 100, 100));
        private static Pen _axisPen = new Pen(Color.FromArgb(150, 150, 150));
        private static Pen _signalPen = new Pen(Color.White);
        private static Pen _noisePen = new Pen(Color.DarkRed);
        private static FontFamily _fontFamily = new FontFamily("Arial"); //added for pan control
        private static Font _font = new Font("Arial", 8);
        private Brush _transparentBrush = new SolidBrush(Color.FromArgb(_freqAlpha, Color.DarkGray));
        private Graphics _graphics1;
        private Graphics _graphics2;

        /// <summary>
        /// Whole-bitmap rectangle used by copyMainBuffer; assigned only in OnResize.
        /// </summary>
        private Rectangle _bufferRect;

        private int _lrMargin = 30; // Left/right margin for scales width
        private int _tbMargin = 20; // Top/bottom margin for scales height
        /// <summary>
        /// Plot rows per dB, set by drawScale as _sigBuf.Length / (_maxPower - _minPower); e.g. 200
        /// rows over 100 dB gives 2.
        /// </summary>
        private float _dbInc;

        private byte[] _temp = null;
        /// <summary>
        /// One byte per plot row, counted up from the bottom: RenderAndDraw writes 255 at the
        /// signal row and 1 at the noise row, and shiftAndInsert searches for those marks.
        /// </summary>
        private byte[] _sigBuf = null;
        /// <summary>
        /// Background colour per plot row, sampled by buildGradientVector and used to repaint each
        /// column before the trace goes on it.
        /// </summary>
        private int[] _gradientPixels = null;
        /// <summary>
        /// Nonzero at rows where drawScale placed a tick; insertSignal paints those rows in grid
        /// colour, so horizontal grid lines build up column by column.
        /// </summary>
        private byte[] _axisBuf = null;
        /// <summary>
        /// Power and noise per plot column, oldest first; -999 marks an empty slot, and drawHistory
        /// skips any column next to one. _stampBuf holds timestamp text at the same column
        /// positions.
        /// </summary>
        private float[] _histBuf = null;
        private float[] _noisBuf = null;
        private string[] _stampBuf = null;
        /// <summary>
        /// -999 means no previous row, so insertSignal draws no joining segment; reset after
        /// resizes, history redraws and mouse-up.
        /// </summary>
        private int _sOld = -999;
        private int _nOld = -999;
        private int _centerNeeded = 20; // Frames needed until we set center.

        private bool _changingScale = false;
        private float _minPower;
        private float _maxPower;
        /// <summary>
        /// Range last set through MinPower and MaxPower; Shift and Zoom are applied relative to it,
        /// and setScaleCenter does nothing while either end still equals it.
        /// </summary>
        private float _defMinPower;
        private float _defMaxPower;
        /// <summary>
        /// Range captured on left mouse-down so a drag is measured from where it started.
        /// </summary>
        private float _oldMinPower;
        private float _oldMaxPower;
        private int _shift;
        private int _zoom;
        private bool _dots = false;

        private bool _mouseIn;
        private int _oldX;
        private int _oldY;
        private int _trackingY;
        private int _trackingX;
        private float _trackingPower;
        private string _trackingTime;
        /// <summary>
        /// Count of columns holding drawn data, capped at Width - _lrMargin; OnResize copies that
        /// many columns and drawHistory does nothing at zero.
        /// </summary>
        private int _bufLines;
        /// <summary>
        /// Set to _timestampOffset by WaveStart and decremented per drawn frame: a stamp is forced
        /// when it reaches 0, and periodic stamps from RenderAndDraw start only once it reaches
        /// -_timestampInterval, where it stops.
        /// </summary>
        private int _scanLines; // Timestamp counter.
        private int _timestampOffset = 25; // Max wave file preload buffer in frames to align time stamp display.
        private int _useTimestamps; // < 1 is off, 1 = utc, 2 = local.
        private int _timestampInterval; // Number of seconds between tiyemarks on drawing.
        private bool _sourceIsWaveFile;
        private float _scanLineMsec; // Msec wave time represented by 1 scan line.
        private DateTime _recordStart; // Beginning UTC or Local time of recording or playback.
        private DateTime _waveStart;
        private DateTime _oldStart;
        private int _timeOut; // Timeout counter on the # of FFT frames to do.
        /// <summary>
        /// _paintTmo and _secTmo count RenderAndDraw calls until the next repaint and the next
        /// periodic timestamp check.
        /// </summary>
        private int _paintTmo;
        private int _secTmo; // Second timer
        /// <summary>
        /// Seconds (or minutes × 60) value of the last periodic stamp, so one moment is not stamped
        /// twice.
        /// </summary>
        private int _oldSec; // Counter to count down seconds.

        private Color _backgroundColor;
        private System.Drawing.Drawing2D.PathGradientBrush _backgroundBrush;

        private int _showDbm;       // 0 no, 1 = dBFS, 2 = S-units, 3 = S80
        private float _noiseDbm;   // Noise level in dBFS

        private Counter _drawTmr = new Counter();

        #endregion

        #region Constructor, Destructor

        /// <summary>
        /// Sizes the row and column buffers from the initial client size, fills history with the
        /// -999 and empty-string markers, and creates both bitmaps; OnResize rebuilds all of these
        /// for the real size. The styles make WinForms paint only through OnPaint, double buffered.
        /// </summary>
        public Plotter()
        {
            _sigBuf = new byte[ClientRectangle.Height - 2 * _tbMargin];
            _axisBuf = new byte[_sigBuf.Length];
            _temp = new byte[_sigBuf.Length];

            _histBuf = new float[ClientRectangle.Width - _tbMargin];
            for (int i = 0; i < _histBuf.Length; i++)
            {
                _histBuf[i] = -999;
            }
            _noisBuf = new float[ClientRectangle.Width - _tbMargin];
            for (int i = 0; i < _noisBuf.Length; i++)
            {
                _noisBuf[i] = -999;
            }
            _stampBuf = new string[ClientRectangle.Width - _tbMargin];
            for (int i = 0; i < _stampBuf.Length; i++)
            {
                _stampBuf[i] = "";
            }

            _buffer1 = new Bitmap(ClientRectangle.Width, ClientRectangle.Height, PixelFormat.Format32bppPArgb);
            _buffer2 = new Bitmap(ClientRectangle.Width, ClientRectangle.Height, PixelFormat.Format32bppPArgb);
            _graphics1 = Graphics.FromImage(_buffer1);
            SpectrumAnalyzer.ConfigureGraphics(_graphics1);
            _graphics2 = Graphics.FromImage(_buffer2);
            SpectrumAnalyzer.ConfigureGraphics(_graphics2);

            // Every new instance rewrites these statics from the shared pens.
            _gridColr = _gridPen.Color.ToArgb();
            _axisColr = _axisPen.Color.ToArgb();
            _signalColr = _signalPen.Color.ToArgb();
            _noiseColr = _noisePen.Color.ToArgb();

            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            UpdateStyles();
        }

        /// <summary>
        /// Releases the bitmaps and their Graphics objects when the control is finalized.
        /// </summary>
        ~Plotter()
        {
            _buffer1.Dispose();
            _buffer2.Dispose();
            _graphics1.Dispose();
            _graphics2.Dispose();
        }

        #endregion

        #region Properties

        public DateTime RecordStart
        {
            get { return _recordStart; }
            set { _recordStart = value; }
        }

        /// <summary>
        /// When timestamps are off, _oldStart follows the new start so no yellow restart mark
        /// appears later; in every case _scanLines is set to _timestampOffset, so a stamp is forced
        /// that many drawn frames later.
        /// </summary>
        public DateTime WaveStart
        {
            get { return _waveStart; }
            set
            {
                _waveStart = value;
                if (UseTimestamps == 0)
                {
                    _oldStart = value;
                }
                _scanLines = _timestampOffset;
            }
        }

        public bool SourceIsWaveFile
        {
            set
            {
                _sourceIsWaveFile = value;
            }
        }

        public int TimestampInterval
        {
            get
            {
                return _timestampInterval;
            }
            set
            {
                _timestampInterval = value;
            }
        }

        public int UseTimestamps
        {
            get
            {
                return _useTimestamps;
            }
            set
            {
                _useTimestamps = value;
            }
        }

        public float ScanLineMsec
        {
            set
            {
                _scanLineMsec = value;
            }
        }

        /// <summary>
        /// Time span across the plot width: e.g. 600 plot columns at 50 ms per scan line give 30
        /// seconds.
        /// </summary>
        public float ScrollSeconds
        {
            get
            {
                return ((ClientRectangle.Width - 2 * _lrMargin) * _scanLineMsec / 1000f);
            }
        }

        /// <summary>
        /// The setter rebuilds the background only when the colour differs and Name is nonempty.
        /// </summary>
        public Color BackgroundColor
        {
            get
            {
                return _backgroundColor;
            }
            set
            {
                newBackgroundBrush(value);
            }
        }

        /// <summary>
        /// Sets both the current and the default top of the range, so later Shift and Zoom values
        /// count from it.
        /// </summary>
        public float MaxPower
        {
            get
            {
                return _maxPower;
            }
            set
            {
                _maxPower = _defMaxPower = value;
                drawScale();
            }
        }

        public float MinPower
        {
            get
            {
                return _minPower;
            }
            set
            {
                _minPower = _defMinPower = value;
                drawScale();
            }
        }

        /// <summary>
        /// Moves the range down by value dB while keeping the zoom: e.g. defaults -20 and -120 with
        /// Shift 10 and Zoom 5 give max -35 and min -125.
        /// </summary>
        public int Shift
        {
            set
            {
                _shift = value;
                _maxPower = _defMaxPower - _shift - _zoom;
                _minPower = _defMinPower - _shift + _zoom;
                drawScale();
            }
        }

        public int Zoom
        {
            set
            {
                // Ignores a zoom that would leave the default range empty or inverted: with
                // defaults 0 and -100, 50 gives -50 <= -50 and is ignored, while 49 is kept.
                if ((_defMaxPower - value) <= (_defMinPower + value))
                {
                    return;
                }
                _zoom = value;
                _maxPower = _defMaxPower - _shift - _zoom;
                _minPower = _defMinPower - _shift + _zoom;
                drawScale();
            }
        }

        /// <summary>
        /// ShowDbm and NoiseDbm both redraw the scale, since tick positions and labels depend on
        /// the display mode and the noise level.
        /// </summary>
        public int ShowDbm
        {
            get
            {
                return _showDbm;
            }
            set
            {
                _showDbm = value;
                drawScale();
            }
        }

        public float NoiseDbm
        {
            set
            {
                _noiseDbm = value;
                drawScale();
            }
        }

        public bool Dots
        {
            set
            {
                _dots = value;
            }
        }

        public System.Windows.Forms.ContextMenuStrip ContextMnu
        {
            set
            {
                _contextMenu = value;
            }
        }
        #endregion
        #region Utility Functions

        /// <summary>
        /// Empties all history, repaints the whole main bitmap with the background and redraws the
        /// scale without replaying history; _bufLines is reset so drawHistory and OnResize have
        /// nothing to copy.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < _histBuf.Length; i++)
            {
                _histBuf[i] = -999;
            }
            for (int i = 0; i < _noisBuf.Length; i++)
            {
                _noisBuf[i] = -999;
            }
            for (int i = 0; i < _stampBuf.Length; i++)
            {
                _stampBuf[i] = "";
            }
            if (_backgroundBrush != null)
            {
                _graphics1.FillRectangle(_backgroundBrush, 0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height);
            }
            drawScale(false);
            _bufLines = 0;
        }

        /// <summary>
        /// Called once per incoming frame. timeOut is how many calls share one plotted column;
        /// interval sets the repaint and timestamp-check periods and is used as a divisor, so it
        /// must be nonzero.
        /// </summary>
        public void RenderAndDraw(float power, float noise, int timeOut, int interval)
        {
            // Lowering timeOut takes effect at once instead of waiting out a longer countdown.
            _timeOut = Math.Min(_timeOut, timeOut);
            if (--_timeOut <= 0)
            {
                _timeOut = timeOut;

                // A rejected frame still resets the countdown, so the next column waits a full
                // timeOut.
                if (power > -1.0f)
                {
                    return;  // Invalid dB input (must be dB full scale)
                }
                // The new sample goes in the last slot; shiftAndInsert then copies it one slot
                // left, so the newest value sits in both final slots until the next frame
                // overwrites the last. Noise of zero or above leaves the noise slot unchanged.
                _histBuf[_histBuf.Length - 1] = power;
                if (noise < 0.0f)
                {
                    _noisBuf[_noisBuf.Length - 1] = noise;
                }
                _stampBuf[_histBuf.Length - 1] = "";

                int idx, idx2;
                // Rows counted from the plot bottom: e.g. power -60 with _minPower -100 and _dbInc
                // 2 gives row 80.
                idx = (int)((power - _minPower) * _dbInc);
                idx2 = (int)((noise - _minPower) * _dbInc);
                // For the first four columns the previous rows are dropped and out-of-range rows
                // stay unclamped, so no trace is drawn yet; afterwards rows are clamped, so an
                // off-scale trace pins to the top or bottom edge.
                if (_bufLines < 4)
                {
                    _sOld = -999;
                    _nOld = -999;
                }
                else
                {
                    if (idx < 0)
                    {
                        idx = 0;
                    }
                    if (idx > _sigBuf.Length - 1)
                    {
                        idx = _sigBuf.Length - 1;
                    }
                    if (idx2 < 0)
                    {
                        idx2 = 0;
                    }
                    if (idx2 > _sigBuf.Length - 1)
                    {
                        idx2 = _sigBuf.Length - 1;
                    }
                }
                // Builds the column mask; if signal and noise share a row the signal mark
                // overwrites the noise mark, so no noise dot appears there.
                for (int i = 0; i < _sigBuf.Length; i++)
                {
                    _sigBuf[i] = 0;
                    if ((noise < 0.0f) && (i == idx2))
                    {
                        _sigBuf[i] = 1;
                    }
                    if (i == idx)
                    {
                        _sigBuf[i] = 255;
                    }
                }
                draw();
            }

            // Timestamp calculations
            int interval1;
            // Every _secTmo calls, drawTimestamp is asked for a periodic stamp, but only once
            // _scanLines has reached -_timestampInterval after a forced stamp.
            if ((_useTimestamps > 0) && (_scanLineMsec > 0))
            {
                if (--_secTmo <= 0)
                {
                    interval1 = Utils.GetTimestapIntervalInMsec(_timestampInterval, _scanLineMsec);
                    if (_scanLines <= -_timestampInterval)
                    {
                        drawTimestamp(interval1);
                    }
                    // Rechecks are spaced 100/interval calls for short intervals and 900/interval
                    // otherwise, e.g. interval 20 gives 5 or 45 calls.
                    _secTmo = (interval1 < 5) ? 100 / interval : 900 / interval;
                }
            }

            // Auto-centring runs once, on the call where the countdown reaches zero, using that
            // call's power.
            if (_centerNeeded > 0)
            {
                _centerNeeded--;
                if (_centerNeeded == 0)
                {
                    setScaleCenter(power);
                }
            }

            // Repaints every 120/interval calls but at least two calls apart (e.g. interval 20
            // gives 6), and every second call without Utils.FastFFT. While hovering, the readout
            // is drawn on a fresh copy so old readouts don't pile up.
            if (--_paintTmo <= 0)
            {
                _paintTmo = 120 / interval; // calculate for 8 Hz refresh
                if (_paintTmo < 2)
                {
                    _paintTmo = 2;
                }
                if (!Utils.FastFFT)
                {
                    _paintTmo = 2;
                }
                if (_mouseIn)
                {
                    copyMainBuffer();
                    DrawCursor();
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Scrolls in the column prepared in _sigBuf, then advances the forced-timestamp countdown;
        /// drawTimestamp(0) skips the interval check, so the stamp after a WaveStart always
        /// appears.
        /// </summary>
        private void draw()
        {
            if ((ClientRectangle.Width <= _lrMargin) || (ClientRectangle.Height <= _tbMargin))
            {
                return;  // Prevent crash if we're too small
            }
            shiftAndInsert();
            // If a time stamp is pending, draw it
            if (_useTimestamps > 0)
            {
                if (_scanLines > -_timestampInterval)
                {
                    if (--_scanLines == 0)
                    {
                        drawTimestamp(0);
                    }
                }
            }
        }

        /// <summary>
        /// Schedules setScaleCenter on the tenth following RenderAndDraw call.
        /// </summary>
        public void SetCenter()
        {
            _centerNeeded = 10; // 10 frames give the audio time to stabilize.
        }

        /// <summary>
        /// Recentres only when both ends differ from the defaults, such as after a drag or wheel
        /// zoom, putting the signal 34% of the span below the top: e.g. span 60 and signal -50 give
        /// max -29.6 and min -89.6.
        /// </summary>
        private void setScaleCenter(float signal)
        {
            if ((_minPower == _defMinPower) || (_maxPower == _defMaxPower))
            {
                return;
            }
            float dPower = _maxPower - _minPower;
            _maxPower = signal + dPower * .34f;
            _minPower = signal - dPower * .66f;
            drawScale();
        }

        /// <summary>
        /// Scrolls the main bitmap and the history one column left and draws the newest column at
        /// Width - _lrMargin - 1.
        /// </summary>
        private unsafe void shiftAndInsert()
        {
            if ((_sigBuf == null) || (_sigBuf.Length == 0))
            {
                return;
            }
            // Lock down the bitmap so we can directly write the data.

            BitmapData bmp = _buffer1.LockBits(ClientRectangle, ImageLockMode.ReadWrite, _buffer1.PixelFormat);
            // The bitmaps are created as premultiplied ARGB; the plain ARGB format is refused.
            if (bmp.PixelFormat == PixelFormat.Format32bppArgb)
            {
                throw new ApplicationException("Wrong pixelformat.");
            }

            // Start 1 pixel to the right of the margin and shift data to the left one pixel at a time.
            int* pixel;

            // Bytes moved per row: e.g. width 660 with margin 30 gives 599 pixels, 2396 bytes,
            // read from column _lrMargin + 1 onward and written one pixel left. Every bitmap row
            // moves, margins included, so timestamp lines and text scroll with the trace.
            int size = ((bmp.Width - 2 * _lrMargin - 1) * 4); // 4 bytes per pixel
            int t = _lrMargin;
            for (int h = 0; h < bmp.Height; h++)
            {
                pixel = (int*)((t * 4) + ((int)bmp.Scan0 + (h * bmp.Stride)));
                if (size > 0)
                {
                    Utils.Memcpy(pixel, pixel + 1, size);
                }
            }

            // Shift the history.
            for (int i = 0; i < (_histBuf.Length - 1); i++)
            {
                _histBuf[i] = _histBuf[i + 1];
                _noisBuf[i] = _noisBuf[i + 1];
                _stampBuf[i] = _stampBuf[i + 1];
            }

            // Find the index with the signal strength.
            int sIdx, nIdx;
            // If no mark is found the index ends at _sigBuf.Length, one past the top row; for
            // noise that means no dot is drawn.
            sIdx = 0;
            for (; sIdx < _sigBuf.Length; sIdx++)
            {
                if (_sigBuf[sIdx] == 255)
                {
                    break;
                }
            }
            nIdx = 0;
            for (; nIdx < _sigBuf.Length; nIdx++)
            {
                if (_sigBuf[nIdx] == 1)
                {
                    break;
                }
            }
            // Draw on the right margin next.
            insertSignal(bmp, _sOld, sIdx, _nOld, nIdx, bmp.Width - _lrMargin - 1);

            // Kept so the next column can be joined to this one.
            _sOld = sIdx;
            _nOld = nIdx;
            // Add a reference data point.
            _bufLines = _bufLines + 1;
            // Columns never exceed the drawable width, so OnResize copies no more than exists.
            _bufLines = Math.Min(_bufLines, ClientRectangle.Width - _lrMargin);
            _buffer1.UnlockBits(bmp);
        }

        /// <summary>
        /// insertSignal draws a vertical column of dots at the right side of the graph.
        /// The image in the graph is shifted left by one pixel first.
        /// </summary>
        private unsafe void insertSignal(BitmapData bmp, int sOld, int sIdx, int nOld, int nIdx, int pos)
        {
            int* pixel;

            // Draw the background
            int tmp = pos * 4;
            int p0 = (int)(bmp.Scan0);
            int p1;
            // Bottom plot row in bitmap coordinates; row i is drawn at yMax - i.
            int yMax = bmp.Height - _tbMargin - 1;
            // Repaints the whole column with the sampled background, using grid colour on tick
            // rows so horizontal grid lines continue.
            for (int i = 0; i < _sigBuf.Length; i++)
            {
                p1 = p0 + ((yMax - i) * bmp.Stride) + tmp;
                pixel = (int*)p1;
                if (_axisBuf[i] == 0)
                {
                    *pixel = _gradientPixels[i];
                }
                else
                {
                    *pixel = _gridColr;
                }
            }

            int yMax1 = _sigBuf.Length - 1;
            // OK, we have valid indexes, draw the dot and stuff.
            if ((sIdx != -999) && (sOld != -999))
            {
                // Skips the segment when both ends are below or both above the plot; otherwise
                // clamps both, so a crossing segment is cut at the edge.
                if ((sIdx < 0) && (sOld < 0))
                {
                    // Signal not in range
                }
                else
                {
                    if ((sIdx > yMax1) && (sOld > yMax1))
                    {
                        // Signal not in range
                    }
                    else
                    {
                        sIdx = Math.Max(0, Math.Min(yMax1, sIdx));
                        sOld = Math.Max(0, Math.Min(yMax1, sOld));

                        pixel = (int*)(p0 + (yMax - sIdx) * bmp.Stride + tmp);
                        *pixel = _signalColr;
                        // Dots mode adds one neighbouring pixel (one row lower, or higher near the
                        // bottom) only when the row jumped by more than one.
                        if (_dots)
                        {
                            pixel = (int*)(p0 + (yMax - sIdx + ((sIdx > 1) ? 1 : -1)) * bmp.Stride + tmp);
                            if (Math.Abs(sOld - sIdx) > 1)
                            {
                                *pixel = _signalColr;
                            }
                        }
                        else
                        {
                            // Line mode fills rows between the previous and new row: e.g. sOld 10
                            // and sIdx 15 paint rows 11 to 13 here, with row 15 already set.
                            if (sIdx > sOld)
                            {
                                for (int i = sOld + 1; i < sIdx - 1; i++)
                                {
                                    pixel = (int*)(p0 + (yMax - i) * bmp.Stride + tmp);
                                    *pixel = _signalColr;
                                }
                            }
                            else
                            {
                                for (int i = sOld - 1; i > sIdx + 1; i--)
                                {
                                    pixel = (int*)(p0 + (yMax - i) * bmp.Stride + tmp);
                                    *pixel = _signalColr;
                                }
                            }
                        }
                    }
                }
            }
            // Noise is drawn only when both rows lie strictly inside the plot, always as a dot
            // plus one neighbour on jumps larger than one row.
            if ((nIdx != -999) && (nOld != -999) && (nIdx > 0) && (nIdx < yMax1) && (nOld > 0) && (nOld < yMax1))
            {
                nIdx = Math.Max(0, Math.Min(yMax1, nIdx));
                nOld = Math.Max(0, Math.Min(yMax1, nOld));
                pixel = (int*)(p0 + (yMax - nIdx) * bmp.Stride + tmp);
                *pixel = _noiseColr;
                pixel = (int*)(p0 + (yMax - nIdx + ((nIdx > 1) ? 1 : -1)) * bmp.Stride + tmp);
                if (Math.Abs(nOld - nIdx) > 1)
                {
                    *pixel = _noiseColr;
                }
            }
        }

        /// <summary>
        /// Repaints every column from _histBuf and _noisBuf with the current scale, so a scale
        /// change shows across the whole plot at once. Entry x goes to bitmap column _lrMargin + x,
        /// joined to entry x - 1.
        /// </summary>
        private unsafe void drawHistory(bool showTimeStamp = false)
        {
            if (_bufLines <= 0)
            {
                return;
            }

            // Lock down the bitmap.
            BitmapData bmp = _buffer1.LockBits(ClientRectangle, ImageLockMode.ReadWrite, _buffer1.PixelFormat);
            if (bmp.PixelFormat == PixelFormat.Format32bppArgb)
            {
                throw new ApplicationException("Wrong pixelformat.");
            }

            // Draw data
            int x, idx, idx2, nIdx, nIdx2;
            // Find the index with the signal strength.
            for (x = 1; x < _histBuf.Length; x++)
            {
                if ((_histBuf[x] != -999) && (_histBuf[x - 1] != -999))
                {
                    idx = (int)((_histBuf[x] - _minPower) * _dbInc);
                    idx2 = (int)((_histBuf[x - 1] - _minPower) * _dbInc);
                    nIdx = (int)((_noisBuf[x] - _minPower) * _dbInc);
                    nIdx2 = (int)((_noisBuf[x - 1] - _minPower) * _dbInc);

                    insertSignal(bmp, idx2, idx, nIdx2, nIdx, _lrMargin + x);
                }
            }
            _buffer1.UnlockBits(bmp);

            // Draw timestamps
            int vOff = _timestampOffset;
            // Redraws timestamp lines at _timestampOffset + index; the text is redrawn only with
            // showTimeStamp, which drawScale does not pass.
            for (int i = 1; i < _stampBuf.Length; i++)
            {
                if (_stampBuf[i].Length > 0)
                {
                    if (showTimeStamp)
                    {
                        _graphics1.DrawString(_stampBuf[i], _font, _fontBrush, (float)i, 5);
                    }
                    _graphics1.DrawLine(_gridPen, vOff + i, 21, vOff + i, ClientRectangle.Height - _tbMargin - 5);
                }
            }
            // Forgets the live trace's previous row, which was computed under the old scale.
            _sOld = -999;
        }

        /// <summary>
        /// Draws a vertical time line and an HH:mm:ss label near the right edge and records the
        /// label in _stampBuf so it scrolls with the history. delta 0 always draws; a positive
        /// delta draws only when the seconds (minutes × 60 once delta is 60 or more) are a multiple
        /// of delta and differ from the last periodic stamp. Returns whether it drew.
        /// </summary>
        private bool drawTimestamp(int delta)
        {
            Brush textBrush = _fontBrush;
            Pen linePen = _gridPen;
            DateTime ts;
            // The clock for live input (UTC in mode 1), the recording start for a wave file with
            // no scan time, otherwise the recording start plus the time elapsed since playback
            // began.
            if (!_sourceIsWaveFile)
            {
                ts = (_useTimestamps == 1) ? DateTime.UtcNow : DateTime.Now;
            }
            else if (_scanLineMsec == 0)
            {
                ts = _recordStart;
            }
            else
            {
                ts = _recordStart.Add(DateTime.Now.Subtract(_waveStart));
            }
            // Steps back by the offset's worth of scan lines: e.g. 25 lines at 40 ms each is one
            // second.
            if (_timestampOffset != 0)
            {
                ts = ts.AddSeconds(-_timestampOffset * _scanLineMsec / 1000f);
            }
            int checkTime = ts.Second;
            if (delta > 0)
            {
                if (delta >= 60)
                {
                    checkTime = ts.Minute * 60;
                }
                if ((checkTime % delta) != 0)
                {
                    return false;
                }
                if (checkTime == _oldSec)
                {
                    return false;
                }
                _oldSec = checkTime;
            }
            // The first stamp after a playback restart is drawn in yellow.
            if (_sourceIsWaveFile && (_waveStart != _oldStart))
            {
                _oldStart = _waveStart;
                textBrush = Brushes.Yellow;
                linePen = Pens.Yellow;
            }

            // The line sits _timestampOffset columns left of the right margin and the text about
            // another _timestampOffset columns further left; the text position is also the
            // _stampBuf index.
            int histIdx = ClientRectangle.Width - _lrMargin - _timestampOffset;
            _graphics1.DrawLine(linePen, histIdx, 21, histIdx, ClientRectangle.Height - _tbMargin - 5);
            string timeStamp = ts.ToString("HH:mm:ss") + ((_useTimestamps == 1) ? "z" : "");
            int pos = (int)(ClientRectangle.Width - _lrMargin - 2 * _timestampOffset - 1);
            _graphics1.DrawString(timeStamp, _font, textBrush, (float)pos, 5);
            _stampBuf[pos] = timeStamp;
            return true;
        }
        #endregion

        #region Painting

        /// <summary>
        /// Copies the main bitmap into the hover bitmap as raw rows so the readout can be drawn
        /// without touching the chart; both bitmaps are created together in OnResize with the same
        /// size and format.
        /// </summary>
        private unsafe void copyMainBuffer()
        {
            // Lock down the bitmaps for direct memory access.
            BitmapData bmp1 = _buffer1.LockBits(_bufferRect, ImageLockMode.ReadOnly, _buffer1.PixelFormat);
            BitmapData bmp2 = _buffer2.LockBits(_bufferRect, ImageLockMode.WriteOnly, _buffer2.PixelFormat);

            // Copy memory.
            Utils.Memcpy((void*)bmp2.Scan0, (void*)bmp1.Scan0, Math.Abs(bmp1.Stride) * bmp1.Height);

            // Unlock the bit maps.
            _buffer1.UnlockBits(bmp1);
            _buffer2.UnlockBits(bmp2);
        }

        /// <summary>
        /// Shows the hover copy while the mouse is inside, else the main bitmap, unscaled at the
        /// origin.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (_mouseIn)
            {
                e.Graphics.DrawImageUnscaled(_buffer2, 0, 0);
            }
            else
            {
                e.Graphics.DrawImageUnscaled(_buffer1, 0, 0);
            }
        }

        /// <summary>
        /// Rebuilds everything sized from the client area and keeps as much history as still fits.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (e != null)
            {
                base.OnResize(e);
            }
            int cli_ht, cli_wd;
            // Below twice the margins the old buffers stay in use.
            if ((ClientRectangle.Width <= 2 * _lrMargin) || (ClientRectangle.Height <= 2 * _tbMargin))
            {
                return; // Message form probably got shrunk.
            }

            cli_ht = ClientRectangle.Height - 2 * _tbMargin;
            cli_wd = ClientRectangle.Width - 2 * _lrMargin;
            int oldSigLength = _sigBuf.Length;

            // A height change reallocates the row masks; their contents are rebuilt by the next
            // frame and by drawScale.
            if (cli_ht != _sigBuf.Length)
            {
                byte[] newBuf = new byte[cli_ht];
                _sigBuf = newBuf;
                _axisBuf = new byte[cli_ht];
                _temp = new byte[cli_ht];
            }

            // History arrays keep their newest entries right-aligned: e.g. [a,b,c,d] grown to 6
            // becomes [-999,-999,a,b,c,d], shrunk to 2 becomes [c,d].
            if (cli_wd != _histBuf.Length)
            {
                // Create a temporary buffer to save old data.
                float[] temp = new float[cli_wd];
                for (int i = 0; (i < Math.Min(_histBuf.Length, temp.Length)); i++)
                {
                    temp[temp.Length - i - 1] = _histBuf[_histBuf.Length - i - 1];
                }
                if (temp.Length > _histBuf.Length)
                {
                    for (int i = _histBuf.Length; i < temp.Length; i++)
                    {
                        temp[temp.Length - i - 1] = -999;
                    }
                }
                _histBuf = new float[cli_wd];
                for (int i = 0; i < cli_wd; i++)
                {
                    _histBuf[i] = temp[i];
                }
                // The same temp array is reused for noise; every slot is rewritten before it is
                // copied out.
                for (int i = 0; (i < Math.Min(_noisBuf.Length, temp.Length)); i++)
                {
                    temp[temp.Length - i - 1] = _noisBuf[_noisBuf.Length - i - 1];
                }
                if (temp.Length > _noisBuf.Length)
                {
                    for (int i = _noisBuf.Length; i < temp.Length; i++)
                    {
                        temp[temp.Length - i - 1] = -999;
                    }
                }
                _noisBuf = new float[cli_wd];
                for (int i = 0; i < cli_wd; i++)
                {
                    _noisBuf[i] = temp[i];
                }

                string[] sTemp = new string[cli_wd];
                for (int i = 0; (i < Math.Min(_stampBuf.Length, sTemp.Length)); i++)
                {
                    sTemp[sTemp.Length - i - 1] = _stampBuf[_stampBuf.Length - i - 1];
                }
                if (sTemp.Length > _stampBuf.Length)
                {
                    for (int i = _stampBuf.Length; i < sTemp.Length; i++)
                    {
                        sTemp[sTemp.Length - i - 1] = "";
                    }
                }
                _stampBuf = new string[cli_wd];
                for (int i = 0; i < cli_wd; i++)
                {
                    _stampBuf[i] = sTemp[i];
                }
            }

            // Create new buffers.
            Bitmap bufferOld = _buffer1;
            _buffer1 = new Bitmap(ClientRectangle.Width, ClientRectangle.Height, PixelFormat.Format32bppPArgb);
            _buffer2 = new Bitmap(ClientRectangle.Width, ClientRectangle.Height, PixelFormat.Format32bppPArgb);
            _graphics1.Dispose();
            _graphics1 = Graphics.FromImage(_buffer1);
            SpectrumAnalyzer.ConfigureGraphics(_graphics1);
            _graphics2.Dispose();
            _graphics2 = Graphics.FromImage(_buffer2);
            SpectrumAnalyzer.ConfigureGraphics(_graphics2);
            _bufferRect = new Rectangle(0, 0, _buffer1.Width, _buffer1.Height);

            // Paint the background.
            _graphics1.Clear(Color.Black);
            newBackgroundBrush();
            if (_backgroundBrush != null)
            {
                _graphics1.FillRectangle(_backgroundBrush, ClientRectangle);
            }
            buildGradientVector();
            Invalidate();

            // Copy over old buffer, this isn't very efficent but required to support windows resizing.
            if (_bufLines > 0)
            {
                // Copies the newest _bufLines columns of the old plot area to the right edge of
                // the new one; DrawImage stretches them vertically if the plot height changed.
                _bufLines = Math.Min(_bufLines, _buffer1.Width - _lrMargin);

                // Copy old buffer to new buffer including timestamps.
                Rectangle bmpRect = new Rectangle(_buffer1.Width - _lrMargin - _bufLines, _tbMargin, _bufLines, _buffer1.Height - 2 * _tbMargin);
                _graphics1.DrawImage(bufferOld, bmpRect, bufferOld.Width - _lrMargin - _bufLines, _tbMargin, _bufLines, bufferOld.Height - 2 * _tbMargin, GraphicsUnit.Pixel);
            }
            bufferOld.Dispose();

            _sOld = -999;
            // History is replayed only when the plot height changed, since the row mapping then
            // differs; after a width-only change the copied columns stand.
            drawScale(cli_ht != oldSigLength);
        }

        /// <summary>
        /// Needs a nonempty Name, which Utils.BackgroundBrush receives. With a colour equal to the
        /// current one it does nothing; with no colour it rebuilds the brush for the current size.
        /// A rebuild fills the whole main bitmap, covering the chart and scale.
        /// </summary>
        private void newBackgroundBrush(Color? color=null)
        {
            if (this.Name.Length == 0)
            {
                return;
            }
            if (color.HasValue)
            {
                if(color == _backgroundColor)
                {
                    return;
                }
            }
            if (color.HasValue)
            {
                _backgroundColor = color.Value;
            }
            if (_backgroundBrush != null)
            {
                _backgroundBrush.Dispose();
            }
            _backgroundBrush = Utils.BackgroundBrush(this.Name, _backgroundColor, this.ClientRectangle);
            if (_backgroundBrush != null)
            {
                _graphics1.FillRectangle(_backgroundBrush, ClientRectangle);
            }
            buildGradientVector();
            Invalidate();
        }


        /// <summary>
        /// Draws the readout on the hover bitmap only, so each refresh needs a fresh copyMainBuffer
        /// first; nothing is drawn with the pointer above or below the plot.
        /// </summary>
        private void DrawCursor()
        {
            if (_trackingY < _tbMargin)
            {
                return;
            }
            if (_trackingY > ClientRectangle.Height - _tbMargin)
            {
                return;
            }

            if (_sourceIsWaveFile)
            {
                // Calculate the current wave playback time
                DateTime ts;
                if (!_sourceIsWaveFile)
                {
                    ts = (_useTimestamps == 1) ? DateTime.UtcNow : DateTime.Now;
                }
                else
                {
                    ts = _recordStart.Add(DateTime.Now.Subtract(_waveStart));
                }

                // Columns right of the pointer times the scan time give how long ago that column
                // was drawn: e.g. 100 columns at 50 ms is 5 seconds; times before the recording
                // start show no time.
                float f = ((ClientRectangle.Width - _lrMargin - _trackingX) * _scanLineMsec) / 1000.0f;
                ts = ts.AddSeconds(-f);
                if (ts.CompareTo(_recordStart) < 0)
                {
                    _trackingTime = "";
                }
                else
                {
                    _trackingTime = ts.ToString("HH:mm:ss") + ((_useTimestamps == 1) ? "z" : "");
                }
            }
            else
            {
                _trackingTime = "";
            }

            string text = string.Format("{0}\r\n{1}", _trackingTime, Utils.Signal(_trackingPower, _noiseDbm, _showDbm, true));
            using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
            {
                // Text starts at most 65 pixels before the right edge and never above the top.
                Utils.AddString(path, text, TrackingFontSize, Math.Min(ClientRectangle.Width - 65, _trackingX + 10), Math.Max(0, _trackingY - 18));
                Utils.DrawPath(_graphics2, path, Brushes.White, 4);
            }
        }

        /// <summary>
        /// Clears both margin strips, recomputes _dbInc, picks a tick spacing, draws ticks and
        /// labels in the right margin and marks their rows in _axisBuf, then by default repaints
        /// the history so the plot follows the new scale.
        /// </summary>
        private void drawScale(bool drawHist = true)
        {
            if (_backgroundBrush != null)
            {
                _graphics1.FillRectangle(_backgroundBrush, 0, 0, _lrMargin, ClientRectangle.Height);
            }
            if (_backgroundBrush != null)
            {
                _graphics1.FillRectangle(_backgroundBrush, ClientRectangle.Width - _lrMargin, 0, _lrMargin, ClientRectangle.Height);
            }
            _dbInc = (float)(_sigBuf.Length) / (_maxPower - _minPower);
            int minPower = (int)(_minPower);
            int maxPower = (int)(_maxPower);
            int range = (int)(maxPower - minPower);
            int height = ClientRectangle.Height - 2 * _tbMargin;
            // Pixels per whole dB of the truncated range, used to place ticks.
            float step = (float)(height) / range;

            int interval = 20;
            int fontAdj = 12;

            string sMax = maxPower.ToString();
            SizeF size = _graphics1.MeasureString(sMax, _font);
            // How many labels fit vertically at 1.2 line heights each.
            double maxDiv = height / (size.Height * 1.2);

            // Picks the finest spacing whose label count fits, using integer division: e.g. 200
            // pixels with 13-pixel text fit about 12.8 labels, so range 100 fails at 100, 50, 33
            // and 16 but passes at 7 and gets 10; wider ranges keep 20.
            if (range <= maxDiv)
            {
                interval = 3;
            }
            else if ((range / 2) <= maxDiv)
            {
                interval = 5;
            }
            else if ((range / 3) <= maxDiv)
            {
                interval = 5;
            }
            else if ((range / 6) <= maxDiv)
            {
                interval = 10;
            }
            else if ((range / 13) <= maxDiv)
            {
                interval = 10;
            }


            for (int idx = 0; idx < _axisBuf.Length; idx++)
            {
                _axisBuf[idx] = 0;
            }
            // Truncates noise minus 0.5, e.g. -40.3 gives -40.
            int ndbm = (int)(_noiseDbm - 0.5f);
            // In mode 1, and in mode 4 with a negative noise level, the loop bounds snap to the
            // tick grid, shifted by ndbm % interval in mode 4.
            if ((_showDbm == 1) || ((_showDbm == 4) && (_noiseDbm < 0f)))
            {
                int offset = ((_showDbm == 1) ? 0 : ndbm % interval);
                minPower = minPower / interval * interval + offset;
                maxPower = (maxPower + interval) / interval * interval + offset;
            }
            for (int i = minPower; i < maxPower; i++)
            {
                bool drw = false;
                // Tick rules: mode 0 every interval dB from zero; mode 1 offset by 7 dB, e.g. -17
                // and -27 for interval 10; mode 3 offset by 3 dB with spacing 3 turned into 2;
                // mode 4 with negative noise aligned to the noise level.
                if (_showDbm == 0)
                {
                    if (i % interval == 0)
                    {
                        drw = true;
                    }
                }
                else if (_showDbm == 1)
                {
                    if ((i + 7) % interval == 0)
                    {
                        drw = true;
                    }
                }
                else if (_showDbm == 3)
                {
                    if (interval == 3)
                    {
                        // The changed interval holds for the rest of the loop.
                        interval = 2;
                    }
                    if ((i + 3) % interval == 0)
                    {
                        drw = true;
                    }
                }
                else if ((_showDbm == 4) && (_noiseDbm < 0f))
                {
                    if ((i - ndbm) % interval == 0)
                    {
                        // Noise = 0 dBm FS
                        drw = true;
                    }
                }
                else
                {
                    // Any other mode: above -73 ticks fall every interval dB counted from -73; at
                    // or below it every 3, 6 or 12 dB counted from -121, chosen by interval.
                    if (i > -73)
                    {
                        if ((i + 73) % interval == 0)
                        {
                            drw = true;
                        }
                    }
                    else
                    {
                        if (interval < 5)
                        {
                            fontAdj = 3;
                        }
                        else if (interval == 5)
                        {
                            fontAdj = 6;
                        }
                        else
                        {
                            fontAdj = 12;
                        }
                        if ((i + 121) % fontAdj == 0)
                        {
                            drw = true;
                        }
                    }
                }

                if (drw)
                {
                    // Draw scale line
                    float tmp = _tbMargin + ((_maxPower - i) * step);
                    if (tmp > size.Height * 1.7) // 1.7 avoids clipping but is really nearline sequential overlap.
                    {
                        string sText = Utils.Signal(i, _noiseDbm, _showDbm, false);
                        size = _graphics1.MeasureString(sText, _font); // Changes, always calculate.
                        if (tmp < (ClientRectangle.Height - _tbMargin))
                        {
                            _graphics1.DrawLine(_gridPen, ClientRectangle.Width - _lrMargin + 3, tmp, ClientRectangle.Width - _lrMargin, tmp);
                            _graphics1.DrawString(sText, _font, _fontBrush,
                               ClientRectangle.Width - _lrMargin + 3, tmp - (size.Height / 2));
                            // Marks the same row in the bottom-up numbering insertSignal uses.
                            _axisBuf[ClientRectangle.Height - (int)(tmp) - _tbMargin - 1] = (byte)(255);
                        }
                    }
                }
            }
            // Vertical axis at the right edge of the plot, with the unit label above it.
            float xVal = ClientRectangle.Width - _lrMargin;
            _graphics1.DrawLine(_axisPen, xVal, _tbMargin, xVal, ClientRectangle.Height - _tbMargin);
            _graphics1.DrawString(Utils.SigLabel(_showDbm), _font, _fontBrush, xVal, 3);

            if (drawHist)
            {
                drawHistory();
            }
        }

        /// <summary>
        /// Samples the middle column of the freshly painted background from the plot bottom upward,
        /// so insertSignal can match a gradient background. Must run after the background is
        /// painted and after _sigBuf has its new length.
        /// </summary>
        private unsafe void buildGradientVector()
        {
            if ((_sigBuf.Length == 0) || (ClientRectangle.Width == 0))
            {
                return;
            }
            if ((_gradientPixels == null) || (_gradientPixels.Length != _sigBuf.Length))
            {
                _gradientPixels = new int[_sigBuf.Length];
            }
            for (int i = 0; i < _sigBuf.Length; i++)
            {
                _gradientPixels[i] = _buffer1.GetPixel(ClientRectangle.Width / 2, ClientRectangle.Height - _tbMargin - i).ToArgb();
            }
        }

        /// <summary>
        /// Left empty so WinForms does not erase before OnPaint, which always covers the control
        /// with a full bitmap.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }
        #endregion

        #region Event Handlers

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // A left press starts a drag that moves the range; the range at press time is kept so
            // the drag is measured from it.
            if (e.Button == MouseButtons.Left) // Change the scale
            {
                _oldX = e.X;
                _oldY = e.Y;
                _oldMinPower = _minPower;
                _oldMaxPower = _maxPower;
                _changingScale = true;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _sOld = -999;
            _changingScale = false;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            _trackingX = e.X;
            _trackingY = e.Y;

            // Power under the pointer: e.g. 200 rows, _dbInc 2 and the pointer 50 rows below the
            // plot top give _minPower + 75.
            _trackingPower = _minPower + ((_sigBuf.Length - (e.Y - _tbMargin)) / _dbInc);

            if (_changingScale)
            {
                // Dragging down 20 pixels at 2 rows per dB raises both ends by 10 dB; the span is
                // unchanged, so _dbInc stays the same during the drag.
                float change = (e.Y - _oldY) / _dbInc;
                float max = _oldMaxPower + change;
                float min = _oldMinPower + change;
                _maxPower = max;
                _minPower = min;
                drawScale();
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            _mouseIn = true;
            // Prepares the hover copy at once so OnPaint has current content before the next
            // repaint.
            copyMainBuffer();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _mouseIn = false;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            float power1, power2;
            // e.Delta / 20 is integer division: one notch of 120 moves each end 6 dB inward (wheel
            // up) or outward (wheel down). Zooming in stops below a 5 dB span and zooming out
            // above 140 dB.
            power1 = _maxPower - (e.Delta / 20);
            power2 = _minPower + (e.Delta / 20);

            if ((e.Delta > 0) && (power1 - power2 < 5f))
            {
                return;
            }
            if ((e.Delta < 0) && (power1 - power2 > 140f))
            {
                return;
            }
            _maxPower = power1;
            _minPower = power2;
            drawScale();
        }

        /// <summary>
        /// Arrow, page and shift-arrow keys are claimed as input so they reach OnKeyDown instead of
        /// moving focus.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.Left | Keys.Shift:
                case Keys.Right | Keys.Shift:
                case Keys.Up | Keys.Shift:
                case Keys.Down | Keys.Shift:
                            return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            switch (e.KeyData)
            {
                case Keys.Left:
                    break;
                case Keys.Right:
                    break;
                case Keys.Up:
                    break;
                case Keys.Down:
                    break;
            }
        }
        #endregion
    }
}
