/*
 * Steps the host's centre frequency and tuned frequency together by multiples of half the
 * displayed RF bandwidth. Each of the four buttons calls Step with a count of half spans (-2, -1,
 * 1 or 2), and Step applies the same offset to both values. The centre label is written once at
 * construction and again whenever the host reports a CenterFrequency change, including the changes
 * Step makes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.AccessibilityPlugin
{
    /// <summary>
    /// Buttons that move the displayed spectrum down or up by a whole or half of its displayed
    /// width (RFDisplayBandwidth); the tuned frequency moves with the centre, so it keeps its place
    /// on the display. The centre frequency is shown beside them.
    /// </summary>
    public class SpectrumStepper : UserControl
    {
        private readonly ISharpControl sharpControl;
        private IContainer components;
        internal Button DownSpanButton;
        internal Button DownHalfButton;
        internal Button UpHalfButton;
        internal Button UpSpanButton;
        private Label label1;
        private Label valueLabel;
        private ToolTip toolTip1;

        public SpectrumStepper(ISharpControl control)
        {
            this.InitializeComponent();
            this.sharpControl = control;
            this.ShowCenter();
            // Subscribed after the first ShowCenter and removed again in Dispose, so the host's
            // event stops calling into this control once it is disposed.
            this.sharpControl.PropertyChanged += this.SharpControl_PropertyChanged;
            this.BackColorChanged += this.SpectrumStepper_BackColorChanged;
        }

        private void SharpControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other host property changes are ignored.
            if (e.PropertyName == "CenterFrequency")
            {
                this.ShowCenter();
            }
        }

        private void ShowCenter()
        {
            this.valueLabel.Text = Utils.GetFrequencyDisplay(this.sharpControl.CenterFrequency, false);
        }

        /// <summary>
        /// The centre moves first, so the new frequency is inside the band the source then covers.
        /// </summary>
        private void Step(int halfSpans)
        {
            // Any exception from the host is swallowed. If the centre was already set when it
            // occurs, the centre stays moved and the tuned frequency does not.
            try
            {
                // The count is widened to long before multiplying. For example, a 2,048,000 Hz
                // display with halfSpans -1 gives -1,024,000, and an odd 2,048,001 Hz display also
                // gives -1,024,000 because the division truncates toward zero.
                long offset = (long)halfSpans * this.sharpControl.RFDisplayBandwidth / 2;
                // The tuned frequency is captured before the centre is set, so it moves by exactly
                // the offset from its old value, whatever the centre change does to it.
                long frequency = this.sharpControl.Frequency;
                this.sharpControl.CenterFrequency = this.sharpControl.CenterFrequency + offset;
                this.sharpControl.Frequency = frequency + offset;
            }
            catch (Exception)
            {
            }
        }

        private void DownSpanButton_Click(object sender, EventArgs e)
        {
            this.Step(-2);
        }

        private void DownHalfButton_Click(object sender, EventArgs e)
        {
            this.Step(-1);
        }

        private void UpHalfButton_Click(object sender, EventArgs e)
        {
            this.Step(1);
        }

        private void UpSpanButton_Click(object sender, EventArgs e)
        {
            this.Step(2);
        }

        private void SpectrumStepper_BackColorChanged(object sender, EventArgs e)
        {
            // Dark backgrounds, with every channel at 100 or less, get white text on both labels;
            // all others get black.
            Color color = (this.BackColor.R <= 100 && this.BackColor.G <= 100 && this.BackColor.B <= 100) ? Color.White : Color.Black;
            this.label1.ForeColor = color;
            this.valueLabel.ForeColor = color;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.sharpControl.PropertyChanged -= this.SharpControl_PropertyChanged;
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Buttons are 42 pixels wide and placed 43 apart (84, 127, 170, 213), leaving a 1-pixel
        /// gap between them. toolTip1 must exist before this is called.
        /// </summary>
        private Button NewButton(string name, string text, string toolTip, int x, EventHandler click)
        {
            Button button = new Button();
            button.FlatStyle = FlatStyle.System;
            button.Location = new Point(x, 9);
            button.Name = name;
            button.Size = new Size(42, 26);
            button.Text = text;
            this.toolTip1.SetToolTip(button, toolTip);
            button.Click += click;
            this.Controls.Add(button);
            return button;
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.toolTip1 = new ToolTip(this.components);
            this.label1 = new Label();
            this.valueLabel = new Label();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.label1.Location = new Point(12, 14);
            this.label1.Name = "label1";
            this.label1.Text = "Spectrum";
            this.DownSpanButton = NewButton("DownSpanButton", "<<", "Move Spectrum Down One Span", 84, this.DownSpanButton_Click);
            this.DownHalfButton = NewButton("DownHalfButton", "<", "Move Spectrum Down Half A Span", 127, this.DownHalfButton_Click);
            this.UpHalfButton = NewButton("UpHalfButton", ">", "Move Spectrum Up Half A Span", 170, this.UpHalfButton_Click);
            this.UpSpanButton = NewButton("UpSpanButton", ">>", "Move Spectrum Up One Span", 213, this.UpSpanButton_Click);
            this.valueLabel.AutoSize = true;
            this.valueLabel.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.valueLabel.Location = new Point(270, 14);
            this.valueLabel.Name = "valueLabel";
            this.Controls.Add(this.valueLabel);
            this.Controls.Add(this.label1);
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "SpectrumStepper";
            this.Size = new Size(606, 52);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
