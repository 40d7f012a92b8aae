/*
 * Keeps an off-screen 32-bit bitmap of spectrum history. Render scrolls it down one row and fills
 * the top row from the newest spectrum, which can be smoothed per bin. Render and OnPaint both
 * lock on the control, so a paint never draws a bitmap while it is being rewritten or replaced.
 * OnPaint blits the bitmap unscaled and can overlay a marker at Frequency using SpectrumAnalyzer's
 * mapping. A left click converts x into a frequency, snaps it to StepSize and raises
 * FrequencyChanged; the handler may cancel or alter the frequency before it is stored.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace SDRSharp.PanView
{
    /// <summary>
    /// A scrolling spectrogram: each rendered power spectrum becomes a line at the top, its levels
    /// coloured from DisplayOffset - DisplayRange (dark) to DisplayOffset (bright). A click tunes:
    /// FrequencyChanged with the frequency under the cursor.
    /// </summary>
    public unsafe class Waterfall : UserControl
    {
        private Bitmap _bitmap;
        /// <summary>
        /// Per-bin smoothing state, kept from one Render to the next.
        /// </summary>
        private float[] _smoothed = new float[0];

        public Waterfall()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            BackColor = Color.Black;
        }

        public event ManualFrequencyChangeEventHandler FrequencyChanged;

        public event ManualFrequencyChangeEventHandler CenterFrequencyChanged;

        public int Contrast { get; set; }

        public int DisplayOffset { get; set; }

        public int DisplayRange { get; set; } = 130;

        public int SpectrumWidth { get; set; } = 48000;

        public long Frequency { get; set; }

        public long CenterFrequency { get; set; }

        public bool EnableFilter { get; set; }

        public bool EnableHotTracking { get; set; }

        public bool EnableFrequencyMarker { get; set; }

        public bool UseSmoothing { get; set; }

        public bool UseTimestamps { get; set; }

        public int StepSize { get; set; }

        public int TimestampInterval { get; set; }

        /// <summary>
        /// With UseSmoothing, how fast a rising (Attack) or falling (Decay) level is followed, 0 to 1.
        /// </summary>
        public float Attack { get; set; }

        public float Decay { get; set; }

        public void Render(float* powerSpectrum, int length)
        {
            var width = ClientSize.Width;
            var height = ClientSize.Height;
            if (width <= 0 || height <= 0 || length <= 0)
            {
                return;
            }
            // When the bin count changes, smoothing is seeded with the current spectrum so the
            // first line does not fade in from zero.
            if (_smoothed.Length != length)
            {
                _smoothed = new float[length];
                for (var i = 0; i < length; i++)
                {
                    _smoothed[i] = powerSpectrum[i];
                }
            }
            for (var i = 0; i < length; i++)
            {
                // An alpha of 1 takes the new level as is. Example: Attack 0.5, smoothed -100 and
                // new -80 give -90.
                var alpha = !UseSmoothing ? 1f : powerSpectrum[i] > _smoothed[i] ? Attack : Decay;
                _smoothed[i] += alpha * (powerSpectrum[i] - _smoothed[i]);
            }
            lock (this)
            {
                // A resize recreates the bitmap, and the history is lost.
                if (_bitmap == null || _bitmap.Width != width || _bitmap.Height != height)
                {
                    _bitmap?.Dispose();
                    _bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                }
                var data = _bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                var pixels = (int*)data.Scan0;
                var stride = data.Stride / 4;
                // Rows are copied bottom-up so each one moves before it is overwritten, and the
                // last row drops off. Stride is counted in ints because rows can be padded, while
                // only width*4 bytes are copied per row.
                for (var y = height - 1; y > 0; y--)
                {
                    Buffer.MemoryCopy(pixels + (y - 1) * stride, pixels + y * stride, width * 4, width * 4);
                }
                // Contrast narrows the span of levels, and Max(1) avoids dividing by zero.
                // Example: offset 0, range 130 and contrast 30 give 100, so -50 dB maps to v=0.5.
                var range = Math.Max(1, DisplayRange - Contrast);
                for (var x = 0; x < width; x++)
                {
                    // Each pixel takes the bin at or below its proportional position; with more
                    // pixels than bins, neighbouring pixels repeat a bin.
                    var level = _smoothed[x * length / width];
                    var v = (level - (DisplayOffset - range)) / range;
                    pixels[x] = Colour(Math.Max(0f, Math.Min(1f, v)));
                }
                _bitmap.UnlockBits(data);
            }
            Invalidate();
        }

        /// <summary>
        /// Maps 0..1 to an opaque colour. Example: v=0 gives black, v=0.5 gives r=0, g=255, b=127,
        /// and v=1 gives r=255, g=0, b=0.
        /// </summary>
        private static int Colour(float v)
        {
            // Black, blue, cyan, yellow, red: the brighter, the stronger.
            var r = (int)(255 * Math.Max(0f, Math.Min(1f, v * 3 - 1.5f)));
            var g = (int)(255 * Math.Max(0f, Math.Min(1f, v < 0.75f ? v * 3 - 0.5f : (1 - v) * 4)));
            var b = (int)(255 * Math.Max(0f, Math.Min(1f, v < 0.5f ? v * 3 : 1.5f - v * 2)));
            // Packs the value as Format32bppArgb stores it in an int: alpha in the top byte, then
            // red and green, with blue in the low byte.
            return unchecked((int)0xff000000) | r << 16 | g << 8 | b;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            lock (this)
            {
                if (_bitmap != null)
                {
                    // The bitmap has the client size from the last Render, so after a resize it
                    // may not fill the control until the next Render.
                    e.Graphics.DrawImageUnscaled(_bitmap, 0, 0);
                }
            }
            if (EnableFrequencyMarker)
            {
                var x = SpectrumAnalyzer.FrequencyToPoint(CenterFrequency, SpectrumWidth, ClientSize.Width, Frequency);
                e.Graphics.DrawLine(Pens.Red, x, 0, x, ClientSize.Height);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left || ClientSize.Width <= 0)
            {
                return;
            }
            // The inverse of SpectrumAnalyzer.FrequencyToPoint. Example: width 800, centre
            // 100,000,000 and span 48,000; a click at x=600 gives 100,012,000.
            var frequency = CenterFrequency + (e.X - ClientSize.Width / 2.0) * SpectrumWidth / ClientSize.Width;
            if (StepSize > 0)
            {
                // Example: with a step of 12,500, 100,012,000/12,500 = 8000.96 rounds to 8001,
                // giving 100,012,500. Math.Round on a double rounds half to even.
                frequency = Math.Round(frequency / StepSize) * StepSize;
            }
            var args = new FrequencyEventArgs(frequency, FrequencyChangeSource.Click);
            FrequencyChanged?.Invoke(this, args);
            // A handler may cancel or replace args.Frequency, so the value stored is the one in
            // args, not the computed one.
            if (!args.Cancel)
            {
                Frequency = args.Frequency;
                Invalidate();
            }
        }
    }
}
