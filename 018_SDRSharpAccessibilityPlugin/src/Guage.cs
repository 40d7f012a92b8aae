/*
 * Draws a horizontal SNR meter as a user control, with all painting done in OnPaintBackground: it
 * clears to black, fills the area with a mirrored three-color gradient, then draws the ticks, the
 * labels from 0 to 100 and a needle at Value. Setting Value forces an immediate repaint through
 * RefreshMeter. The backlight is a MeterColor that is read from and written back to the
 * "accessibilityControl.snrMeter.BackColor" setting. Its setter picks the gradient colors that
 * painting reads from colorOne, colorTwo and colorThree. Double-clicking steps to the next color,
 * and values of 6 or more wrap to Green.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using SDRSharp.Radio;

namespace SDRSharp.AccessibilityPlugin
{
    public class Guage : UserControl
    {
        /// <summary>
        /// Meter reading on a 0 to 100 scale; painting raises values at or below 0 to 0 in this
        /// field, while values above 100 are not limited and put the needle past the strip's right
        /// end.
        /// </summary>
        private double _Value;

        /// <summary>
        /// Written only through BackLightColor, so the saved setting and the gradient colors change
        /// together.
        /// </summary>
        private MeterColor _backColor;
        /// <summary>
        /// Set only by SetBacklightColor; if the current MeterColor matches no case, they keep
        /// whatever they held before.
        /// </summary>
        private Color colorOne;        
        private Color colorTwo;
        private Color colorThree;

        public Guage()
        {
            // Painting goes to an off-screen buffer, so the full repaint on every Value change
            // does not flicker.
            DoubleBuffered = true;
            InitializeComponent();
            // Uses 0 when nothing is stored; the setter also saves the value back and fills the
            // gradient colors that the first paint needs.
            BackLightColor = (MeterColor)Utils.GetIntSetting("accessibilityControl.snrMeter.BackColor", 0);
            MouseDoubleClick += new MouseEventHandler(Guage_MouseDoubleClick);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // Re-reads the stored color each time visibility changes, before the base handler
            // raises VisibleChanged, so the colors are current when the control reappears.
            BackLightColor = (MeterColor)Utils.GetIntSetting("accessibilityControl.snrMeter.BackColor", 0);
            base.OnVisibleChanged(e);
        }

        private void Guage_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Steps to the next MeterColor by integer value; the setter turns 6 or more into
            // Green, so repeated double-clicks wrap around instead of running off the end, and the
            // repaint below shows the new colors.
            BackLightColor = (MeterColor)(((int)BackLightColor) + 1);
            Invalidate();
            Refresh();
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (SolidBrush _Brush = new SolidBrush(Color.Black))
            {
                //draws the black background and a control border
                using (Pen _Pen = new Pen(Color.Black))
                {
                    BorderStyle = BorderStyle.FixedSingle;
                    g.Clear(Color.Black);
                    g.CompositingQuality = CompositingQuality.HighQuality;
                    g.SmoothingMode = SmoothingMode.HighQuality;

                    // Strip 201 px wide and 3 px tall starting at x = 10; at the default height of
                    // 48, Y = (48 - 10) / 2 = 19. Integer division sets the tick spacing: 201 / 2
                    // = 100, / 4 = 50, / 20 = 10, / 10 = 20, / 100 = 2.
                    Rectangle meterRectangle = new Rectangle(10, (Height - 10) / 2, 201, 3);

                    // The gradient runs horizontally across e.ClipRectangle, so its stops are
                    // placed relative to the area being repainted; a plain Invalidate repaints the
                    // whole control.
                    LinearGradientBrush _amberBrush = new LinearGradientBrush(e.ClipRectangle, Color.Red, Color.Blue, LinearGradientMode.Horizontal);

                    // Symmetric blend with colorOne at both edges, colorTwo at 25% and 75% and
                    // colorThree in the center, so the two halves mirror each other.
                    ColorBlend _colorBlend = new ColorBlend()
                    {
                        Colors = new[] { colorOne, colorTwo, colorThree, colorTwo, colorOne },
                        Positions = new[] { 0F, 0.25F,  0.5F,  0.75F, 1F }
                    };
                    _amberBrush.InterpolationColors = _colorBlend;
                    _amberBrush.WrapMode = WrapMode.TileFlipY;

                    g.FillRectangle(_amberBrush, e.ClipRectangle);

                    // Long center tick at x = 10 + 100 = 110, where a Value of 50 puts the needle.
                    g.DrawLine(_Pen, new Point(meterRectangle.X + (meterRectangle.Width / 2), meterRectangle.Y - 8),
                               new Point(meterRectangle.X + (meterRectangle.Width / 2), meterRectangle.Y + meterRectangle.Height + 12));
                    // Quarter ticks at x = 60 and x = 10 + 50 * 3 = 160.
                    g.DrawLine(_Pen, new Point(meterRectangle.X + (meterRectangle.Width / 4), meterRectangle.Y - 6),
                               new Point(meterRectangle.X + (meterRectangle.Width / 4), meterRectangle.Y + meterRectangle.Height));
                    g.DrawLine(_Pen, new Point(meterRectangle.X + ((meterRectangle.Width / 4) * 3), meterRectangle.Y - 6),
                               new Point(meterRectangle.X + ((meterRectangle.Width / 4) * 3), meterRectangle.Y + meterRectangle.Height));

                    // Twenty short ticks just below the strip, 10 px apart, from x = 20 to x =
                    // 210.
                    for (int i = 1; i <= 20; i++)
                        g.DrawLine(_Pen, new Point(meterRectangle.X + ((meterRectangle.Width / 20) * i), meterRectangle.Y + 3),
                                   new Point(meterRectangle.X + ((meterRectangle.Width / 20) * i), meterRectangle.Y + meterRectangle.Height + 3));

                    // Ticks 20 px apart; with i from -1 to 20, they run from x = -10 to x = 410.
                    for (int i = -1; i <= 20; i++)
                        g.DrawLine(_Pen, new Point(meterRectangle.X + ((meterRectangle.Width / 10) * i), meterRectangle.Y + 4),
                                   new Point(meterRectangle.X + ((meterRectangle.Width / 10) * i), meterRectangle.Y + meterRectangle.Height + 5));

                    // Refilling the strip after the long ticks covers the parts of them that cross
                    // it.
                    g.FillRectangle(_amberBrush, meterRectangle);
                    // The brush is not in a using block, so it is disposed here after its last
                    // use.
                    _amberBrush.Dispose();

                    // Top and bottom edges run from x = 10 to x = 201 + 9 = 210.
                    g.DrawLine(_Pen, new Point(meterRectangle.X, meterRectangle.Y), new Point(meterRectangle.Width + 9, meterRectangle.Y));
                    g.DrawLine(_Pen, new Point(meterRectangle.X, meterRectangle.Y + meterRectangle.Height), new Point(meterRectangle.Width + 9, meterRectangle.Y + meterRectangle.Height));

                    // The left and right edges are each drawn twice, one pixel apart (x = 9 and
                    // 10, then 210 and 211), making 2 px lines that are taller than the strip.
                    g.DrawLine(_Pen, new Point(meterRectangle.X, meterRectangle.Y - 8), new Point(meterRectangle.X, meterRectangle.Y + meterRectangle.Height + 12));
                    g.DrawLine(_Pen, new Point(meterRectangle.X - 1, meterRectangle.Y - 8), new Point(meterRectangle.X - 1, meterRectangle.Y + meterRectangle.Height + 12));

                    g.DrawLine(_Pen, new Point(meterRectangle.X + meterRectangle.Width, meterRectangle.Y - 8), new Point(meterRectangle.X + meterRectangle.Width, meterRectangle.Y + meterRectangle.Height + 12));
                    g.DrawLine(_Pen, new Point(meterRectangle.X + meterRectangle.Width - 1, meterRectangle.Y - 8), new Point(meterRectangle.X + meterRectangle.Width - 1, meterRectangle.Y + meterRectangle.Height + 12));

                    // 100 fine ticks 2 px apart, from x = 12 to x = 210, reaching from 3 px above
                    // the strip down to its top edge.
                    for (int i = 1; i <= 100; i++)
                        g.DrawLine(_Pen, new Point(meterRectangle.X + ((meterRectangle.Width / 100) * i), meterRectangle.Y - 3),
                            new Point(meterRectangle.X + ((meterRectangle.Width / 100) * i), meterRectangle.Y + meterRectangle.Height - 3));

                    // The label x offsets are fixed pixel values matched to the 201 px strip
                    // rather than computed from it, so changing the strip width means moving them
                    // too.
                    Font _font = new Font("Arial", 7);
                    Font _boldFont = new Font("Arial", 8, FontStyle.Bold);
                    g.DrawString("0", _font, _Brush, new Point(meterRectangle.X - 5, 2));
                    g.DrawString("25", _font, _Brush, new Point(meterRectangle.X + 43, 2));
                    g.DrawString("50", _font, _Brush, new Point(meterRectangle.X + 93, 2));
                    g.DrawString("75", _font, _Brush, new Point(meterRectangle.X + 144, 2));
                    g.DrawString("100", _font, _Brush, new Point(meterRectangle.X + 191, 2));

                    // Decade labels sit in a lower row at y = 30; 50 is not repeated because it
                    // appears in the top row.
                    g.DrawString("10", _font, _Brush, new Point(meterRectangle.X + 13, 30));
                    g.DrawString("20", _font, _Brush, new Point(meterRectangle.X + 34, 30));
                    g.DrawString("30", _font, _Brush, new Point(meterRectangle.X + 53, 30));
                    g.DrawString("40", _font, _Brush, new Point(meterRectangle.X + 73, 30));

                    g.DrawString("60", _font, _Brush, new Point(meterRectangle.X + 113, 30));
                    g.DrawString("70", _font, _Brush, new Point(meterRectangle.X + 133, 30));
                    g.DrawString("80", _font, _Brush, new Point(meterRectangle.X + 153, 30));
                    g.DrawString("90", _font, _Brush, new Point(meterRectangle.X + 173, 30));

                    // The bold title shares the top row at y = 2, between the 75 and 100 labels.
                    g.DrawString("SNR", _boldFont, _Brush, new Point(meterRectangle.X + 163, 2));
                    _font.Dispose();
                    _boldFont.Dispose();

                    // Needle x = 2 * Value + 10, because 201 / 100 is the integer 2: Value 50
                    // gives 110 and Value 100 gives 210. A negative Value is reset to 0 here, so
                    // it reads back as 0 after a paint.
                    if (_Value <= 0)
                    {
                        _Value = 0;
                    }
                    //calculate x - position of the needle  
                    var needle = ((meterRectangle.Width / 100) * _Value) + meterRectangle.X;

                    //draw backlight needle
                    using (Pen needlePen = new Pen(Color.Red))
                    {
                        using (Pen resetPen = new Pen(Color.White))
                        {
                            var _pen = Pens.Transparent;
                            // On the Red backlight a red needle would blend in, so white is used
                            // there and red for every other color.
                            if(BackLightColor == MeterColor.Red)
                            {
                                _pen = resetPen;
                            }
                            else
                            {
                                _pen = needlePen;
                            }

                            // The cast truncates a fractional x. The needle is 3 px wide from y =
                            // 2 to 10, and its middle column at needle - 1 extends down to y = 35,
                            // across the strip.
                            g.DrawLine(_pen, new Point((int)needle, 2), new Point((int)needle, 10));
                            g.DrawLine(_pen, new Point((int)needle -1, 2), new Point((int)needle-1, 35));
                            g.DrawLine(_pen, new Point((int)needle -2, 2), new Point((int)needle-2, 10));
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Setting repaints at once through RefreshMeter; reading returns the stored number, which
        /// a paint may have raised to 0.
        /// </summary>
        public double Value
        {
            get
            {
                return _Value;

            }
            set
            {
                _Value = value;
                RefreshMeter();
            }
        }

        /// <summary>
        /// Invalidate marks the whole control and Refresh repaints it before returning, so the
        /// needle moves synchronously.
        /// </summary>
        public void RefreshMeter()
        {
            Invalidate();
            Refresh();
        }

        public MeterColor BackLightColor
        {
            get
            {
                return _backColor;
            }
            set
            {
                // Values of 6 or more, including the step past the last color on a double-click,
                // become Green; negative values pass through to the default case of
                // SetBacklightColor.
                if((int)value >= 6)
                {
                    value = MeterColor.Green;
                }
                _backColor = value;
                // Every assignment is saved, including the ones made while loading the setting.
                Utils.SaveSetting("accessibilityControl.snrMeter.BackColor", (int)value);

                // For the listed colors this does not repaint; callers invalidate themselves, as
                // the double-click handler does.
                SetBacklightColor();
            }
        }

        private void SetBacklightColor()
        {
            switch (BackLightColor)
            {
                case MeterColor.Amber:
                    colorOne = Color.FromArgb(188, 198, 0);
                    colorTwo = Color.FromArgb(244, 245, 34);
                    colorThree = Color.FromArgb(248, 255, 98);
                    break;
                case MeterColor.Blue:
                    colorOne = Color.FromArgb(3, 6, 175);
                    colorTwo = Color.FromArgb(40, 55, 242);
                    colorThree = Color.FromArgb(69, 73, 252);
                    break;
                case MeterColor.Green:
                    colorOne = Color.DarkGreen;
                    // Green and Silver use partial alpha for some stops, so the black background
                    // cleared beneath shows through them.
                    colorTwo = Color.FromArgb(220, Color.LimeGreen);
                    colorThree = Color.LimeGreen;
                    break;
                case MeterColor.Orange:
                    colorOne = Color.FromArgb(255, 132, 9);
                    colorTwo = Color.FromArgb(255, 153, 51);
                    colorThree = Color.FromArgb(255, 176, 98);
                    break;
                case MeterColor.Red:
                    colorOne = Color.FromArgb(202, 11, 11);
                    colorTwo = Color.FromArgb(243, 45, 45);
                    colorThree = Color.FromArgb(247, 91, 91);
                    break;
                case MeterColor.Silver:
                    colorOne = Color.FromArgb(130, Color.Silver);
                    colorTwo = Color.FromArgb(255, Color.Silver);
                    colorThree = Color.FromArgb(220, 226, 231);
                    break;
                // Unlisted values leave the three colors unchanged and only repaint.
                default:
                    Invalidate();
                    Refresh();
                    break;
            }
        }

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            // Removing a newly created delegate works because delegates compare equal by target
            // and method.
            MouseDoubleClick -= new MouseEventHandler(Guage_MouseDoubleClick);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Guage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "Guage";
            this.Size = new System.Drawing.Size(175, 48);
            this.ResumeLayout(false);

        }

        #endregion
    }

    /// <summary>
    /// Pair of float coordinates that can be set only through the constructor, since both
    /// properties are private.
    /// </summary>
    struct DrawPoint
    {

        /// <summary>
        /// The this() call zero-initializes the struct first, which older C# rules require before
        /// auto-properties can be assigned in a struct constructor.
        /// </summary>
        public DrawPoint(float x, float y)
            : this()
        {
            X = x;
            Y = y;
        }

         float X { get; set; }
         float Y { get; set; }
    }
}
