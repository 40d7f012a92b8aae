using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.AccessibilityPlugin
{
    /// <summary>
    /// "-" and "+" buttons that narrow or widen the host's filter bandwidth by the chosen step and
    /// announce the result, with the current width beside them.
    /// </summary>
    public class BandwidthStepper : UserControl
    {
        /// <summary>
        /// Step sizes in Hz. The combo box lists them in this order, so a combo index is also an
        /// index here and the two must stay in step.
        /// </summary>
        private static readonly int[] Steps = { 10, 50, 100, 500, 1000, 2500, 5000, 10000 };

        private readonly ISharpControl sharpControl;
        private readonly OSDEngine osdControl;
        private IContainer components;
        internal Button DownButton;
        internal Button UpButton;
        internal ComboBox StepComboBox;
        private Label label1;
        private Label valueLabel;
        private ToolTip toolTip1;

        public BandwidthStepper(ISharpControl control, OSDEngine osd)
        {
            this.InitializeComponent();
            this.sharpControl = control;
            this.osdControl = osd;
            foreach (int step in Steps)
            {
                this.StepComboBox.Items.Add(Utils.GetFrequencyDisplay(step, true));
            }
            // Index 4 selects the 1000 Hz step. DropDownList style means the index stays within
            // Steps from here on.
            this.StepComboBox.SelectedIndex = 4;
            this.ShowBandwidth();
            this.sharpControl.PropertyChanged += this.SharpControl_PropertyChanged;
            this.BackColorChanged += this.BandwidthStepper_BackColorChanged;
        }

        private void SharpControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "FilterBandwidth")
            {
                this.ShowBandwidth();
            }
        }

        private void ShowBandwidth()
        {
            this.valueLabel.Text = Utils.GetFrequencyDisplay(this.sharpControl.FilterBandwidth, true);
        }

        /// <summary>
        /// The width never goes below one step, so "-" stops at the smallest width the step gives.
        /// </summary>
        private void StepBandwidth(int direction)
        {
            int step = Steps[this.StepComboBox.SelectedIndex];
            try
            {
                int bandwidth = this.sharpControl.FilterBandwidth + direction * step;
                // Example: at 2500 Hz with a 1000 Hz step, "-" gives 1500 and then 500. The 500 is
                // refused, so the width stays at 1500.
                if (bandwidth >= step)
                {
                    this.sharpControl.FilterBandwidth = bandwidth;
                }
            }
            catch (Exception)
            {
            }
            // The width is announced even when the step was refused or the setter threw, so
            // pressing "-" at the floor repeats the current width.
            this.osdControl.WriteText("Filter Bandwidth: " + Utils.GetFrequencyDisplay(this.sharpControl.FilterBandwidth, true));
        }

        private void DownButton_Click(object sender, EventArgs e)
        {
            this.StepBandwidth(-1);
        }

        private void UpButton_Click(object sender, EventArgs e)
        {
            this.StepBandwidth(1);
        }

        private void BandwidthStepper_BackColorChanged(object sender, EventArgs e)
        {
            Color color = (this.BackColor.R <= 100 && this.BackColor.G <= 100 && this.BackColor.B <= 100) ? Color.White : Color.Black;
            this.label1.ForeColor = color;
            this.valueLabel.ForeColor = color;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                // Unhooks from the host so its event stops reaching this control once disposed.
                this.sharpControl.PropertyChanged -= this.SharpControl_PropertyChanged;
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.DownButton = new Button();
            this.UpButton = new Button();
            this.StepComboBox = new ComboBox();
            this.label1 = new Label();
            this.valueLabel = new Label();
            this.toolTip1 = new ToolTip(this.components);
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.label1.Location = new Point(12, 14);
            this.label1.Name = "label1";
            this.label1.Text = "Bandwidth";
            this.DownButton.FlatStyle = FlatStyle.System;
            this.DownButton.Location = new Point(84, 9);
            this.DownButton.Name = "DownButton";
            this.DownButton.Size = new Size(42, 26);
            this.DownButton.Text = "-";
            this.toolTip1.SetToolTip(this.DownButton, "Narrow Filter Bandwidth");
            this.DownButton.Click += new EventHandler(this.DownButton_Click);
            this.UpButton.FlatStyle = FlatStyle.System;
            this.UpButton.Location = new Point(127, 9);
            this.UpButton.Name = "UpButton";
            this.UpButton.Size = new Size(42, 26);
            this.UpButton.Text = "+";
            this.toolTip1.SetToolTip(this.UpButton, "Widen Filter Bandwidth");
            this.UpButton.Click += new EventHandler(this.UpButton_Click);
            this.StepComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.StepComboBox.Location = new Point(180, 12);
            this.StepComboBox.Name = "StepComboBox";
            this.StepComboBox.Size = new Size(90, 21);
            this.toolTip1.SetToolTip(this.StepComboBox, "Bandwidth Step");
            this.valueLabel.AutoSize = true;
            this.valueLabel.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.valueLabel.Location = new Point(285, 14);
            this.valueLabel.Name = "valueLabel";
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.valueLabel);
            this.Controls.Add(this.StepComboBox);
            this.Controls.Add(this.UpButton);
            this.Controls.Add(this.DownButton);
            this.Controls.Add(this.label1);
            this.Name = "BandwidthStepper";
            this.Size = new Size(606, 52);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
