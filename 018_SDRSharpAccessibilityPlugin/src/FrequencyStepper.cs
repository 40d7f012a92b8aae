using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.AccessibilityPlugin
{
    /// <summary>
    /// Buttons that tune the host down or up by one or ten of its tuning steps (StepSize), with
    /// the tuned frequency beside them.
    /// </summary>
    public class FrequencyStepper : UserControl
    {
        private readonly ISharpControl sharpControl;
        private IContainer components;
        internal Button DownTenButton;
        internal Button DownButton;
        internal Button UpButton;
        internal Button UpTenButton;
        private Label label1;
        private Label valueLabel;
        private ToolTip toolTip1;

        public FrequencyStepper(ISharpControl control)
        {
            this.InitializeComponent();
            this.sharpControl = control;
            // The label is filled before subscribing, so it shows the current frequency even if
            // the host never reports a change.
            this.ShowFrequency();
            this.sharpControl.PropertyChanged += this.SharpControl_PropertyChanged;
            this.BackColorChanged += this.FrequencyStepper_BackColorChanged;
        }

        private void SharpControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a Frequency change updates the label; every other host property is ignored
            // here.
            if (e.PropertyName == "Frequency")
            {
                this.ShowFrequency();
            }
        }

        private void ShowFrequency()
        {
            this.valueLabel.Text = Utils.GetFrequencyDisplay(this.sharpControl.Frequency, false);
        }

        private void Step(int steps)
        {
            try
            {
                // StepSize is widened to long before the multiply, so ten steps cannot overflow
                // int arithmetic. For example, 10 × 12,500 Hz moves the frequency by 125,000 Hz.
                this.sharpControl.Frequency = this.sharpControl.Frequency + (long)steps * this.sharpControl.StepSize;
            }
            catch (Exception)
            {
            }
        }

        private void DownTenButton_Click(object sender, EventArgs e)
        {
            this.Step(-10);
        }

        private void DownButton_Click(object sender, EventArgs e)
        {
            this.Step(-1);
        }

        private void UpButton_Click(object sender, EventArgs e)
        {
            this.Step(1);
        }

        private void UpTenButton_Click(object sender, EventArgs e)
        {
            this.Step(10);
        }

        private void FrequencyStepper_BackColorChanged(object sender, EventArgs e)
        {
            // A background counts as dark only when all three channels are 100 or less.
            // (100,100,100) gets white text; (101,0,0) gets black.
            Color color = (this.BackColor.R <= 100 && this.BackColor.G <= 100 && this.BackColor.B <= 100) ? Color.White : Color.Black;
            this.label1.ForeColor = color;
            this.valueLabel.ForeColor = color;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                // This control stops listening to the host before it is torn down, so later host
                // changes are never written to a disposed label.
                this.sharpControl.PropertyChanged -= this.SharpControl_PropertyChanged;
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every button is placed at y = 9 and is 42 px wide. The callers space them 43 px apart,
        /// which leaves a 1 px gap.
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
            this.label1.Text = "Frequency";
            this.DownTenButton = NewButton("DownTenButton", "<<", "Tune Down Ten Steps", 84, this.DownTenButton_Click);
            this.DownButton = NewButton("DownButton", "<", "Tune Down One Step", 127, this.DownButton_Click);
            this.UpButton = NewButton("UpButton", ">", "Tune Up One Step", 170, this.UpButton_Click);
            this.UpTenButton = NewButton("UpTenButton", ">>", "Tune Up Ten Steps", 213, this.UpTenButton_Click);
            this.valueLabel.AutoSize = true;
            this.valueLabel.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.valueLabel.Location = new Point(270, 14);
            this.valueLabel.Name = "valueLabel";
            this.Controls.Add(this.valueLabel);
            this.Controls.Add(this.label1);
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "FrequencyStepper";
            this.Size = new Size(606, 52);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
