using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Norvetec.SdrSharp
{
    /// <summary>
    /// The favourites panel's signal meter: the receiver's signal-to-noise reading, 0 to 60 dB, as
    /// a bar filled from the left with the value written above it.
    /// </summary>
    internal sealed class SignalMeter : Control
    {
        private const float Range = 60f;
        private static readonly Color Blue = Color.FromArgb(0, 140, 255);
        private static readonly Color Cyan = Color.FromArgb(0, 205, 255);
        private static readonly Color Dark = Color.FromArgb(4, 12, 23);
        private static readonly Color Track = Color.FromArgb(2, 9, 18);
        private float _signal;

        public SignalMeter()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Dark;
            ForeColor = Color.White;
            Font = new Font("Segoe UI", 8f, FontStyle.Bold);
        }

        public float Signal
        {
            set
            {
                // The panel passes values already limited to 0–60; only a change repaints.
                if (_signal == value) return;
                _signal = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            int textHeight = Math.Min(Height / 2, Font.Height + 2);
            Rectangle bar = new Rectangle(0, textHeight, Math.Max(0, Width - 1), Math.Max(0, Height - textHeight - 1));
            using (Brush text = new SolidBrush(ForeColor))
            using (Brush value = new SolidBrush(Cyan))
            {
                g.DrawString("SIGNAL", Font, text, 0, 0);
                string reading = _signal.ToString("0", CultureInfo.InvariantCulture) + " dB";
                SizeF size = g.MeasureString(reading, Font);
                g.DrawString(reading, Font, value, Width - size.Width, 0);
            }
            using (Brush track = new SolidBrush(Track))
            {
                g.FillRectangle(track, bar);
            }
            // The bar fills the share of the 0–60 dB range the reading holds, inside the border.
            int fill = (int)Math.Round((bar.Width - 1) * Math.Max(0f, Math.Min(Range, _signal)) / Range);
            if (fill > 0)
            {
                using (Brush brush = new SolidBrush(Blue))
                {
                    g.FillRectangle(brush, bar.X + 1, bar.Y + 1, fill, Math.Max(0, bar.Height - 1));
                }
            }
            using (Pen pen = new Pen(Blue, 1))
            {
                g.DrawRectangle(pen, bar);
            }
        }
    }
}
