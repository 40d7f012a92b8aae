/*
 * Dark-themed WinForms building blocks for a dashboard laid over the host's window. Several of
 * them wrap or copy host controls rather than replacing them: the frequency overlay repaints a
 * snapshot of the host display and hands clicks and the wheel back to it, the slider side bar puts
 * a skin on each host slider and repaints from it on SyncFromTargets, and ModeLink pairs a host
 * mode control with its overlay button. The floating forms set ShowWithoutActivation, so showing
 * them leaves focus where it was. The S-meter maps an SNR in dB onto S-units and a bar.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SDRSharp.TortaNix
{
    /// <summary>
    /// Callback of user32 EnumWindows.
    /// </summary>
    internal delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

    /// <summary>
    /// A double-buffered panel, so the painted cards and strips do not flicker.
    /// </summary>
    internal class FlickerFreePanel : Panel
    {
        public FlickerFreePanel()
        {
            // AllPaintingInWmPaint skips the separate background erase and OptimizedDoubleBuffer
            // paints off-screen first. ResizeRedraw repaints the whole control on every resize
            // instead of only the newly exposed strip.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }
    }

    /// <summary>
    /// A small borderless tool window that floats over the main window (quick bar, S-meter,
    /// favourite bubble).
    /// </summary>
    internal sealed class QuickToolsForm : Form
    {
        public QuickToolsForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            MinimizeBox = false;
            MaximizeBox = false;
            ControlBox = false;
            DoubleBuffered = true;
        }

        /// <summary>
        /// Returning true means showing this window leaves the keyboard focus with whatever window
        /// had it.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }
    }

    /// <summary>
    /// The host's own mode control and the overlay button that stands for it.
    /// </summary>
    internal sealed class ModeLink
    {
        public string Mode;
        public Control Original;
        public Button Visual;
    }

    /// <summary>
    /// Reserved for a drawn brand mark of the dashboard.
    /// </summary>
    internal sealed class DashboardBrandGlyph : Control
    {
    }

    /// <summary>
    /// The category icon of the current favourite, in the category's colour.
    /// </summary>
    internal sealed class CategoryIconControl : Control
    {
        /// <summary>
        /// The position in this array is the kind number passed to CreateIcon, so order matters:
        /// "generic" sits at 0 and serves as the fallback.
        /// </summary>
        private static readonly string[] Kinds = { "generic", "aviation", "military", "maritime", "digital", "tetra", "rescue", "dx", "emergency", "amateur", "cellular" };

        public string Category = string.Empty;
        public long Hz;
        public string EntryName = string.Empty;

        public CategoryIconControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // IndexOf returns -1 for a key that is not listed, and Math.Max turns that into 0, the
            // generic icon.
            int kind = Math.Max(0, Array.IndexOf(Kinds, CategoryVisual.IconKeyFor(Category, Hz, EntryName)));
            // The icon bitmap is built anew on every paint and disposed right after drawing.
            using (Bitmap icon = CategoryVisual.CreateIcon(kind, CategoryVisual.ColorFor(Category, Hz, EntryName)))
            {
                // The icon is square, 4 px smaller than the shorter side and never below 8 px. For
                // example, a 30x24 control gets a 20 px icon drawn at (5, 2).
                int size = Math.Max(8, Math.Min(Width, Height) - 4);
                e.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                e.Graphics.DrawImage(icon, new Rectangle((Width - size) / 2, (Height - size) / 2, size, size));
            }
        }
    }

    /// <summary>
    /// The S-meter: its title and reading on top, an S-unit scale (S1 at 0 dB SNR, one unit each
    /// 6 dB, S9 at 48 dB, then up to +20) and the bar filled to the signal.
    /// </summary>
    internal sealed class MeterBar : Control
    {
        /// <summary>
        /// The right end of the bar is S9 (48 dB) plus 20 dB, the "+20" mark.
        /// </summary>
        private const double FullScaleDb = 68.0;
        private double _signalDb;

        public MeterBar()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        public double SignalDb
        {
            get { return _signalDb; }
            set
            {
                // A change under 0.05 dB keeps the old value and skips the repaint.
                if (Math.Abs(value - _signalDb) < 0.05) return;
                _signalDb = value;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // Negative SNR is shown as 0 dB, which is S1.
            double db = Math.Max(0.0, _signalDb);
            // The S-unit is 1 plus whole 6 dB steps. For example, 25 dB gives 1 + 4 = S5. 55 dB
            // gives 10, so the reading becomes "S9+7" (55 - 48).
            int s = 1 + (int)(db / 6.0);
            string reading = (s <= 9 ? "S" + s : "S9+" + (int)Math.Round(db - 48.0)) + "   SNR " + db.ToString("0.0") + " dB";
            using (Font bold = new Font(Font.FontFamily, 6.9f, FontStyle.Bold))
            {
                TextRenderer.DrawText(g, "S-MÈTRE", bold, new Rectangle(6, 4, Width / 2, 16), Color.White, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                TextRenderer.DrawText(g, reading, bold, new Rectangle(Width / 3, 4, Width - Width / 3 - 6, 16), Color.White, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
            }
            // The track sits at half height, but never above y = 22, so it stays under the 16 px
            // text row drawn at y = 4.
            Rectangle track = new Rectangle(8, Math.Max(22, Height / 2), Math.Max(1, Width - 17), 9);
            using (SolidBrush back = new SolidBrush(Color.FromArgb(8, 30, 50)))
                g.FillRectangle(back, track);
            // Fill is the SNR's share of 68 dB, capped at the full track. For example, 34 dB on a
            // 200 px track fills 100 px.
            int fill = (int)Math.Round(track.Width * Math.Min(1.0, db / FullScaleDb));
            if (fill > 0)
            {
                using (LinearGradientBrush brush = new LinearGradientBrush(track, Color.FromArgb(0, 210, 245), Color.FromArgb(70, 235, 120), LinearGradientMode.Horizontal))
                    g.FillRectangle(brush, track.X, track.Y, fill, track.Height);
            }
            using (Pen pen = new Pen(Color.FromArgb(0, 150, 200)))
                g.DrawRectangle(pen, track);
            string[] marks = { "1", "3", "5", "7", "9", "+20" };
            // dB positions of the labels above, two S-units (12 dB) apart up to S9. Labels past 48
            // dB are drawn in the warning colour.
            double[] at = { 0, 12, 24, 36, 48, 68 };
            using (Font small = new Font(Font.FontFamily, 6.3f))
            using (Pen tick = new Pen(Color.FromArgb(72, 138, 162)))
            {
                for (int i = 0; i < marks.Length; i++)
                {
                    int x = track.X + (int)Math.Round(track.Width * at[i] / FullScaleDb);
                    g.DrawLine(tick, x, track.Bottom + 1, x, track.Bottom + 4);
                    // Each label is centred in a 28 px box on its tick, just under the track.
                    TextRenderer.DrawText(g, marks[i], small, new Rectangle(x - 14, track.Bottom + 4, 28, 14), at[i] > 48 ? Color.FromArgb(255, 130, 100) : Color.FromArgb(190, 210, 225),
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.Top | TextFormatFlags.NoPadding);
                }
            }
        }
    }

    /// <summary>
    /// A layer over the host's frequency display: it copies the display's picture and repaints
    /// its digits in DigitColor, leaving the display itself untouched. Clicks and the wheel go to
    /// the display.
    /// </summary>
    internal sealed class FrequencyColorOverlay : Control
    {
        private const int WM_NCHITTEST = 0x84;
        private const int HTTRANSPARENT = -1;

        private Bitmap _snapshot;

        public Control SourceControl;
        public Color DigitColor = Color.FromArgb(0, 210, 245);

        public FrequencyColorOverlay()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            TabStop = false;
        }

        /// <summary>
        /// Copies the display as it is now; the pixels that stand out from its background (the
        /// digits) become DigitColor, the rest the overlay's background.
        /// </summary>
        public void RefreshSnapshot()
        {
            Control source = SourceControl;
            // When there is nothing to copy, the method returns early and the previous snapshot
            // stays on screen.
            if (source == null || source.IsDisposed || source.Width <= 0 || source.Height <= 0) return;
            Bitmap picture = new Bitmap(source.Width, source.Height);
            try
            {
                source.DrawToBitmap(picture, new Rectangle(0, 0, source.Width, source.Height));
                Color back = BackColor;
                Color bg = source.BackColor;
                int digits = 0;
                for (int y = 0; y < picture.Height; y++)
                {
                    for (int x = 0; x < picture.Width; x++)
                    {
                        Color p = picture.GetPixel(x, y);
                        // The digits are what stands out from the display's background, lighter or
                        // darker.
                        bool digit = Math.Abs(p.R - bg.R) + Math.Abs(p.G - bg.G) + Math.Abs(p.B - bg.B) > 180 && p.A > 0;
                        if (digit) digits++;
                        // The copied picture is rewritten in place, two colours only, pixel by
                        // pixel.
                        picture.SetPixel(x, y, digit ? DigitColor : back);
                    }
                }
                // A display that cannot be drawn into a bitmap shows its digits as its text.
                if (digits == 0 && !string.IsNullOrEmpty(source.Text))
                {
                    using (Graphics g = Graphics.FromImage(picture))
                    using (Font font = new Font(Font.FontFamily, Math.Max(8f, picture.Height * 0.55f), FontStyle.Bold, GraphicsUnit.Pixel))
                        TextRenderer.DrawText(g, source.Text, font, new Rectangle(0, 0, picture.Width, picture.Height), DigitColor, back,
                            TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
                }
            }
            catch
            {
                // On any failure the new bitmap is released and the earlier snapshot is kept.
                picture.Dispose();
                return;
            }
            // The old bitmap is disposed only after _snapshot points at the new one, so the field
            // never refers to a disposed bitmap.
            Bitmap old = _snapshot;
            _snapshot = picture;
            if (old != null) old.Dispose();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The snapshot is drawn at its own size. If the overlay is larger, the rest shows the
            // background; if it is smaller, the snapshot is clipped.
            if (_snapshot != null) e.Graphics.DrawImageUnscaled(_snapshot, 0, 0);
        }

        protected override void WndProc(ref Message m)
        {
            // Answering HTTRANSPARENT to the hit test lets Windows hand mouse messages to the
            // window beneath in the same thread, instead of to the overlay.
            if (m.Msg == WM_NCHITTEST)
            {
                m.Result = (IntPtr)HTTRANSPARENT;
                return;
            }
            base.WndProc(ref m);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Focus moves to the covered display, so keys typed afterwards reach it.
            if (SourceControl != null && !SourceControl.IsDisposed) SourceControl.Focus();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (SourceControl == null || SourceControl.IsDisposed) return;
            try
            {
                // OnMouseWheel is protected, so it is reached through reflection. Invoking the
                // base method still dispatches to the source's own override. The event arguments
                // are passed unchanged, and any failure is ignored.
                typeof(Control).GetMethod("OnMouseWheel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(SourceControl, new object[] { e });
            }
            catch { }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _snapshot != null)
            {
                // The snapshot is owned by this control and released with it.
                _snapshot.Dispose();
                _snapshot = null;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The side bar that stands for the host's FFT sliders: one ModernTrackBarSkin per slider,
    /// under its label, in a borderless window at the main window's right edge.
    /// </summary>
    internal sealed class RightControlsForm : Form
    {
        /// <summary>
        /// _skins and _labels run in parallel, one slot per target slider, and both are sized from
        /// targets.
        /// </summary>
        private readonly ModernTrackBarSkin[] _skins;
        private readonly Label[] _labels;
        private readonly Panel _column = new Panel();

        public RightControlsForm(Control[] targets, string[] labels, Color accent, Color background)
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            ControlBox = false;
            BackColor = background;
            _column.BackColor = background;
            Controls.Add(_column);
            _skins = new ModernTrackBarSkin[targets.Length];
            _labels = new Label[targets.Length];
            for (int i = 0; i < targets.Length; i++)
            {
                _labels[i] = new Label();
                // When fewer labels than targets are given, the extra sliders get a blank label.
                _labels[i].Text = i < labels.Length ? labels[i] : string.Empty;
                _labels[i].ForeColor = accent;
                _labels[i].BackColor = background;
                _labels[i].TextAlign = ContentAlignment.MiddleCenter;
                _labels[i].Font = new Font(Font.FontFamily, 7f, FontStyle.Bold);
                // Each skin is bound to its host slider, which SyncFromTargets later reads back
                // through Target.
                _skins[i] = new ModernTrackBarSkin(targets[i], accent, background);
                _column.Controls.Add(_labels[i]);
                _column.Controls.Add(_skins[i]);
            }
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        /// <summary>
        /// Places the slider column (width x height) at (x, y) inside the window: the labels on
        /// top, the sliders stacked below.
        /// </summary>
        public void SetLayoutGeometry(int width, int height, int x, int y)
        {
            // Negative positions are clamped to 0 and the column is kept at least 20x40.
            Rectangle bounds = new Rectangle(Math.Max(0, x), Math.Max(0, y), Math.Max(20, width), Math.Max(40, height));
            // Bounds are assigned only when they differ, which avoids a needless relayout of the
            // column.
            if (_column.Bounds != bounds) _column.Bounds = bounds;
            // Max(1, ...) guards the division below when there are no sliders.
            int count = Math.Max(1, _skins.Length);
            int labelHeight = 18;
            // Each slider gets an equal share of the height, at least 28 px. For example, 300 px
            // and 3 sliders give 100 px slots: label at 0–18, slider from 18 with height 78, then
            // a 4 px gap. Many sliders in a short column can run past its bottom.
            int slot = Math.Max(labelHeight + 10, bounds.Height / count);
            for (int i = 0; i < _skins.Length; i++)
            {
                _labels[i].SetBounds(0, i * slot, bounds.Width, labelHeight);
                _skins[i].SetBounds(0, i * slot + labelHeight, bounds.Width, slot - labelHeight - 4);
            }
        }

        /// <summary>
        /// Repaints the sliders from their host sliders' current values.
        /// </summary>
        public void SyncFromTargets()
        {
            foreach (ModernTrackBarSkin skin in _skins)
            {
                // A skin is usable only while its host slider exists, is not disposed and is
                // enabled. Invalidate repaints it from the slider's current value.
                skin.Enabled = skin.Target != null && !skin.Target.IsDisposed && skin.Target.Enabled;
                skin.Invalidate();
            }
        }
    }

    /// <summary>
    /// A dashboard quick button (FAV, DECO, TRAD, DX): its text in the accent colour, lit while
    /// ActiveState is set.
    /// </summary>
    internal sealed class DashboardQuickButton : Button
    {
        private readonly Color _accent;
        private bool _active;

        public DashboardQuickButton(string key, string label, Color accent)
        {
            _accent = accent;
            Name = "NorvetecQuick_" + key;
            Text = label;
            ForeColor = accent;
            BackColor = Color.FromArgb(4, 13, 26);
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderColor = accent;
            FlatAppearance.BorderSize = 1;
            UseVisualStyleBackColor = false;
            TabStop = false;
        }

        public bool ActiveState
        {
            get { return _active; }
            set
            {
                _active = value;
                // While active, the background is the accent at a quarter brightness. For example,
                // (0, 210, 245) becomes (0, 52, 61). Inactive uses the same dark colour as the
                // constructor.
                BackColor = value ? Color.FromArgb(_accent.R / 4, _accent.G / 4, _accent.B / 4) : Color.FromArgb(4, 13, 26);
                // The thicker border is the second cue for the active state.
                FlatAppearance.BorderSize = value ? 2 : 1;
                Invalidate();
            }
        }
    }

    /// <summary>
    /// Dark renderer of the dashboard's drop-down menus.
    /// </summary>
    internal sealed class Bar2MenuRenderer : ToolStripProfessionalRenderer
    {
        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(4, 18, 35)))
                e.Graphics.FillRectangle(brush, e.AffectedBounds);
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            using (Pen pen = new Pen(Color.FromArgb(0, 175, 230)))
                e.Graphics.DrawRectangle(pen, 0, 0, e.ToolStrip.Width - 1, e.ToolStrip.Height - 1);
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            // Only the item under the pointer or keyboard selection gets the lighter fill. Others
            // match the strip background.
            Color color = e.Item.Selected ? Color.FromArgb(15, 67, 103) : Color.FromArgb(4, 18, 35);
            using (SolidBrush brush = new SolidBrush(color))
                e.Graphics.FillRectangle(brush, new Rectangle(Point.Empty, e.Item.Size));
        }

        protected override void OnRenderSeparator(ToolStripSeparatorRenderEventArgs e)
        {
            using (Pen pen = new Pen(Color.FromArgb(0, 100, 140)))
                e.Graphics.DrawLine(pen, 4, e.Item.Height / 2, e.Item.Width - 4, e.Item.Height / 2);
        }
    }
}
