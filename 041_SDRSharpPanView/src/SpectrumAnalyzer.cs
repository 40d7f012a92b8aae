/*
 * Paints a spectrum trace in a control. Render copies the caller's unmanaged buffer into a new
 * array and invalidates. OnPaint then clears, raises BackgroundCustomPaint, shades the filter band
 * and marks the tuned frequency, draws the trace, and raises CustomPaint, passing the cursor's
 * client position to both events. FrequencyToPoint maps hertz to x linearly, with CenterFrequency
 * at the middle and SpectrumWidth across the full width; Waterfall uses its static form for its
 * own marker.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SDRSharp.Radio;

namespace SDRSharp.PanView
{
    /// <summary>
    /// Draws a power spectrum in dB across SpectrumWidth hertz around CenterFrequency, with the
    /// tuned frequency and its filter band marked. Each paint raises BackgroundCustomPaint after
    /// the background and CustomPaint after the spectrum, so others can draw on it.
    /// </summary>
    public unsafe class SpectrumAnalyzer : Control
    {
        /// <summary>
        /// Render replaces this array instead of writing into it, and DrawSpectrum reads it into a
        /// local, so a paint always draws one complete spectrum.
        /// </summary>
        private float[] _spectrum = new float[0];

        public SpectrumAnalyzer()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Black;
            ForeColor = Color.Silver;
        }

        public event CustomPaintEventHandler BackgroundCustomPaint;

        public event CustomPaintEventHandler CustomPaint;

        public long Frequency { get; set; }

        public long CenterFrequency { get; set; }

        public int SpectrumWidth { get; set; } = 48000;

        public int FilterBandwidth { get; set; }

        public BandType BandType { get; set; } = BandType.Center;

        /// <summary>
        /// The highest level shown, in dB.
        /// </summary>
        public int DisplayOffset { get; set; }

        /// <summary>
        /// The span of levels shown, in dB.
        /// </summary>
        public int DisplayRange { get; set; } = 130;

        public static void ConfigureGraphics(Graphics graphics)
        {
            Utils.ConfigureGraphics(graphics, true);
        }

        /// <summary>
        /// The x position of a frequency on the control.
        /// </summary>
        public float FrequencyToPoint(double frequency)
        {
            return FrequencyToPoint(CenterFrequency, SpectrumWidth, ClientSize.Width, frequency);
        }

        internal static float FrequencyToPoint(long centerFrequency, int spectrumWidth, int width, double frequency)
        {
            // Example: width 800, centre 100,000,000, span 48,000 and frequency 100,012,000 give
            // 400 + 12,000*800/48,000 = 600. Max(1) avoids dividing by zero when SpectrumWidth is
            // 0. Frequencies outside the span map outside 0..width.
            return (float)(width / 2.0 + (frequency - centerFrequency) * width / Math.Max(1, spectrumWidth));
        }

        /// <summary>
        /// Takes a copy of the power spectrum (dB, lowest frequency first) and repaints.
        /// </summary>
        public void Render(float* powerSpectrum, int length)
        {
            // The pointer must hold at least length floats; nothing checks this.
            var spectrum = new float[length];
            for (var i = 0; i < length; i++)
            {
                spectrum[i] = powerSpectrum[i];
            }
            _spectrum = spectrum;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            ConfigureGraphics(g);
            g.Clear(BackColor);
            // Cursor.Position is in screen coordinates, so it is converted to client coordinates
            // for the handlers.
            var cursor = PointToClient(Cursor.Position);
            BackgroundCustomPaint?.Invoke(this, new CustomPaintEventArgs(g, cursor));
            DrawFilter(g);
            DrawSpectrum(g);
            CustomPaint?.Invoke(this, new CustomPaintEventArgs(g, cursor));
        }

        private void DrawFilter(Graphics g)
        {
            float low = Frequency, high = Frequency;
            // Lower puts the band below Frequency and Upper puts it above. Any other BandType,
            // including the default Center, splits the band evenly around Frequency.
            switch (BandType)
            {
                case BandType.Lower:
                    low -= FilterBandwidth;
                    break;
                case BandType.Upper:
                    high += FilterBandwidth;
                    break;
                default:
                    low -= FilterBandwidth / 2f;
                    high += FilterBandwidth / 2f;
                    break;
            }
            var x1 = FrequencyToPoint(low);
            var x2 = FrequencyToPoint(high);
            using (var brush = new SolidBrush(Color.FromArgb(60, Color.DodgerBlue)))
            {
                // The width is at least one pixel, so a zero bandwidth still shows a strip.
                g.FillRectangle(brush, x1, 0, Math.Max(1, x2 - x1), ClientSize.Height);
            }
            var x = FrequencyToPoint(Frequency);
            g.DrawLine(Pens.Red, x, 0, x, ClientSize.Height);
        }

        private void DrawSpectrum(Graphics g)
        {
            var spectrum = _spectrum;
            // DrawLines needs at least two points, and a single bin would also divide by zero in
            // the x spacing below.
            if (spectrum.Length < 2)
            {
                return;
            }
            var points = new PointF[spectrum.Length];
            var height = ClientSize.Height;
            for (var i = 0; i < spectrum.Length; i++)
            {
                // Levels are clamped to the shown window. Example: offset 0, range 130, height
                // 260: -65 dB lands at y=130, the middle, and -200 dB clamps to -130, the bottom.
                var level = Math.Max(DisplayOffset - DisplayRange, Math.Min(DisplayOffset, spectrum[i]));
                // Spreads the bins so the first lands at x=0 and the last at width-1.
                points[i] = new PointF(i * (ClientSize.Width - 1f) / (spectrum.Length - 1), (DisplayOffset - level) * height / DisplayRange);
            }
            using (var pen = new Pen(ForeColor))
            {
                g.DrawLines(pen, points);
            }
        }
    }
}
