/*
 * Implements a self-painted horizontal slider whose decimal Value is held between 0 and Maximum.
 * Every input path (press, drag, wheel and the left and right arrows) goes through the Value
 * setter, which clamps, ignores repeats, repaints and raises ValueChanged. ValueToX and XToValue
 * map between value and pixel over the width minus the thumb, so the thumb centre stays inside the
 * control. BeginInit and EndInit bracket setup so that value changes during it raise no event.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SDRSharp.PanView
{
    /// <summary>
    /// A horizontal slider drawn in the theme's colours: a track, a filled part up to the value and
    /// a thumb. Click or drag sets the value; the arrow keys and the wheel move it by LargeChange.
    /// </summary>
    public class ColorSlider : Control, ISupportInitialize
    {
        /// <summary>
        /// Half of this width is the margin at each end of the track, so the thumb never leaves the
        /// control.
        /// </summary>
        private const int ThumbWidth = 8;

        private decimal _value;
        private decimal _maximum = 100;
        private decimal _largeChange = 1;
        /// <summary>
        /// While this is true, Value is still stored and repainted, but ValueChanged is not raised.
        /// </summary>
        private bool _initializing;

        public ColorSlider()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
        }

        public event EventHandler ValueChanged;

        public decimal Maximum
        {
            get => _maximum;
            set
            {
                // A negative maximum becomes 0. Value is re-clamped through its setter, so
                // lowering the maximum below the value pulls the value down and can raise
                // ValueChanged.
                _maximum = Math.Max(0, value);
                Value = Math.Min(_value, _maximum);
                Invalidate();
            }
        }

        public decimal LargeChange
        {
            get => _largeChange;
            // This is not validated: zero makes the keys and the wheel do nothing, and a negative
            // value reverses them.
            set => _largeChange = value;
        }

        /// <summary>
        /// Kept between 0 and Maximum; ValueChanged is raised when it changes.
        /// </summary>
        public decimal Value
        {
            get => _value;
            set
            {
                value = Math.Max(0, Math.Min(_maximum, value));
                // The check compares after clamping, so dragging past either end raises
                // ValueChanged once, not on every mouse move.
                if (value == _value)
                {
                    return;
                }
                _value = value;
                Invalidate();
                if (!_initializing)
                {
                    ValueChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public void BeginInit()
        {
            _initializing = true;
        }

        public void EndInit()
        {
            // Changes made during initialisation are not announced afterwards.
            _initializing = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.Clear(ThemeService.GetDisplayedBackColor(this, ThemeService.LightPanelColor));
            var y = ClientSize.Height / 2;
            var x = ValueToX(_value);
            using (var track = new Pen(ThemeService.LightBorderColor, 3))
            using (var fill = new Pen(ThemeService.LightThumbColor, 3))
            using (var thumb = new SolidBrush(Enabled ? ThemeService.LightThumbColor : ThemeService.LightBorderColor))
            {
                // The track spans the same pixels that ValueToX maps onto, so the fill ends under
                // the thumb centre.
                g.DrawLine(track, ThumbWidth / 2, y, ClientSize.Width - ThumbWidth / 2, y);
                g.DrawLine(fill, ThumbWidth / 2, y, x, y);
                g.FillRectangle(thumb, x - ThumbWidth / 2, 2, ThumbWidth, ClientSize.Height - 4);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Takes focus so the arrow keys reach OnKeyDown afterwards.
            Focus();
            if (e.Button == MouseButtons.Left)
            {
                Value = XToValue(e.X);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button == MouseButtons.Left)
            {
                Value = XToValue(e.X);
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // Moves one LargeChange per wheel event whatever the delta's size: a delta of 240
            // still moves one step.
            Value += Math.Sign(e.Delta) * _largeChange;
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Without this, the left and right arrows would be used for focus navigation instead
            // of reaching OnKeyDown.
            return keyData == Keys.Left || keyData == Keys.Right || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Left)
            {
                Value -= _largeChange;
            }
            else if (e.KeyCode == Keys.Right)
            {
                Value += _largeChange;
            }
        }

        private int ValueToX(decimal value)
        {
            var span = ClientSize.Width - ThumbWidth;
            // Example: width 108 gives a span of 100; with Maximum 100 and value 25, x is 4+25=29.
            // With a Maximum of 0 the thumb sits at the left margin.
            return ThumbWidth / 2 + (_maximum == 0 ? 0 : (int)(value * span / _maximum));
        }

        private decimal XToValue(int x)
        {
            // Max(1) avoids dividing by zero when the control is narrower than the thumb. Example:
            // x=29, width 108, Maximum 100 gives round(25*100/100)=25. Decimal Math.Round rounds
            // half to even, so results are whole numbers. Clicks left of the margin give negative
            // values, which the setter clamps to 0.
            var span = Math.Max(1, ClientSize.Width - ThumbWidth);
            return Math.Round((decimal)(x - ThumbWidth / 2) * _maximum / span);
        }
    }
}
