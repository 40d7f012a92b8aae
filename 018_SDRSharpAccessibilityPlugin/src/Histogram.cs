/*
 * Keeps a rolling history of MeterValue, with one slot per pixel column, and repaints a background
 * in MeterBackColor. The buffers are allocated only in OnResize, sized to the current Width with
 * all values zero, so every resize discards the history. Each OnPaintBackground call shifts the
 * history by one, appends the current MeterValue and rebuilds pointBuffer from it. Values
 * therefore enter at the paint rate, not at the rate MeterValue is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace SDRSharp.AccessibilityPlugin
{
    public class Histogram : UserControl
    {
        #region Variables


        /// <summary>
        /// Set true only while InitializeBuffer replaces the arrays.
        /// </summary>
        private bool _suspendDrawing;
        /// <summary>
        /// valueBuffer and pointBuffer always share one length, equal to Width at the last resize.
        /// Index 0 holds the oldest sample.
        /// </summary>
        private float[] valueBuffer;
        private DrawPoint[] pointBuffer;
        private IContainer components;
        #endregion


        #region Properties

        private MeterType MeterStyle { get; set; }

        public float MaximumMeterValue { get; set; }

        private Color MeterBorderColor { get; set; }

        private Color MeterTraceColor { get;  set; }

        private Color MeterBackColor { get; set; }

        #endregion


        public Histogram()
        {
            // Defaults for the style properties, set before InitializeComponent applies the
            // control size.
            this.MaximumMeterValue = 10;
            this.MeterStyle = MeterType.Histogram;
            this.MeterBorderColor = Color.Gray;
            this.MeterTraceColor = Color.White;
            this.MeterBackColor = Color.Black;
            InitializeComponent();
        }

        private void InitializeBuffer()
        {
            _suspendDrawing = true;
            SetBufferSize();
            _suspendDrawing = false;
        }

        private void SetBufferSize()
        {
            this.valueBuffer = new float[this.Width];
            this.pointBuffer = new DrawPoint[this.Width];

            for (int i = 0; i < this.valueBuffer.Length; i++)
            {
                this.valueBuffer[i] = 0;
                this.pointBuffer[i] = new DrawPoint(0, 0);
            }
        }

        private void FillPointBuffer()
        {
            // i runs from 1 to Length, so slot k gets a DrawPoint built from the value at k and
            // the position k + 1. For values [5, 7] the slots hold (5, 1) and (7, 2).
            float i = 0;
            foreach (float SingleValue in this.valueBuffer)
            {
                i = i + 1;
                this.pointBuffer[(int)i - 1] = new DrawPoint(SingleValue, i);
            }
        }

        /// <summary>
        /// Shifts every value one slot toward index 0 and drops the oldest. The last slot receives
        /// Value.
        /// </summary>
        private void NextBufferValue(float Value)
        {
            for (int i = 0; i < this.valueBuffer.Length - 1; i++)
            {
                this.valueBuffer[i] = this.valueBuffer[i + 1];
            }
            // Guards a zero-width control, where the shift loop runs no times and there is no last
            // slot. For [1, 2, 3] and Value 4 the result is [2, 3, 4].
            if (this.valueBuffer.Length > 0)
            {
                this.valueBuffer[this.valueBuffer.Length - 1] = Value;
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            using (SolidBrush p = new SolidBrush(this.MeterBackColor))
            {
                e.Graphics.FillRectangle(p, new RectangleF(0, 0, this.Width, this.Height));
            }

            // Sampling happens here, so every repaint, including the one caused by the Invalidate
            // in OnResize, adds one sample.
            NextBufferValue(this.MeterValue);
            FillPointBuffer();

            if (this._suspendDrawing == true)
            {
                return;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Rebuilt after base.OnResize so the arrays match the new Width. The Invalidate that
            // follows repaints into the fresh buffers.
            InitializeBuffer();
            this.Invalidate();
        }

        public bool MeterEnabled { get; set; }

        public float MeterValue { get; set; }

        public float MinimumMeterValue { get; set; }

        public ColorBlend BackgroundGradient { get; set; }

        private void Histogram_Load(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // Histogram
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "Histogram";
            this.Size = new Size(487, 174);
            this.Load += new EventHandler(this.Histogram_Load);
            this.ResumeLayout(false);
        }
    }
}
