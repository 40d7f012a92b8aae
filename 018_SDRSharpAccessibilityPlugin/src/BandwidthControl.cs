/*
 * Keeps a track bar and a value label in step with the host's filter bandwidth in both directions.
 * SetMainValues copies the host value into the bar, label and tool tip. It runs at construction
 * and whenever the host reports FilterBandwidth or StartRadio changing. Dragging the bar writes
 * the value to the host and announces it through the OSD engine.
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
    /// A filter-bandwidth track bar mirrored two-way with the host's FilterBandwidth: moving it
    /// sets the radio and announces the width, and a change made elsewhere moves it.
    /// </summary>
    public class BandwidthControl : UserControl
    {
        /// <summary>
        /// These set the track bar's range. SetMainValues clamps into it because assigning a
        /// TrackBar Value outside Minimum..Maximum throws.
        /// </summary>
        private const int MinimumBandwidth = 10;
        private const int MaximumBandwidth = 250000;

        private readonly ISharpControl sharpControl;
        private readonly OSDEngine osdControl;
        private IContainer components;
        internal TrackBar TrackBar1;
        private Label label1;
        private Label valueLabel;
        private ToolTip toolTip1;

        public BandwidthControl(ISharpControl control, OSDEngine osd)
        {
            this.InitializeComponent();
            this.sharpControl = control;
            this.osdControl = osd;
            // Needs both the controls from InitializeComponent and sharpControl, so it comes after
            // both.
            this.SetMainValues();
            this.sharpControl.PropertyChanged += this.SharpControl_PropertyChanged;
            this.BackColorChanged += this.BandwidthControl_BackColorChanged;
        }

        private void SharpControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "FilterBandwidth":
                case "StartRadio":
                    this.SetMainValues();
                    break;
            }
        }

        private void SetMainValues()
        {
            int bandwidth = this.sharpControl.FilterBandwidth;
            // Setting Value in code raises no Scroll, so this never writes back to the radio.
            this.TrackBar1.Value = Math.Max(MinimumBandwidth, Math.Min(MaximumBandwidth, bandwidth));
            // The label and tool tip use the unclamped host value: a bandwidth of 300000 puts the
            // bar at 250000, but the label is still built from 300000.
            this.valueLabel.Text = Utils.GetFrequencyDisplay(bandwidth, true);
            this.toolTip1.SetToolTip(this.TrackBar1, "Filter Bandwidth: " + this.valueLabel.Text);
        }

        private void TrackBar1_Scroll(object sender, EventArgs e)
        {
            try
            {
                // The announcement reads FilterBandwidth back from the host, so it shows what the
                // host kept rather than the bar position. Any exception from either call is caught
                // and dropped, and the bar stays where the user put it.
                this.sharpControl.FilterBandwidth = this.TrackBar1.Value;
                this.osdControl.WriteText("Filter Bandwidth: " + Utils.GetFrequencyDisplay(this.sharpControl.FilterBandwidth, true));
            }
            catch (Exception)
            {
            }
        }

        private void BandwidthControl_BackColorChanged(object sender, EventArgs e)
        {
            Color color = (this.BackColor.R <= 100 && this.BackColor.G <= 100 && this.BackColor.B <= 100) ? Color.White : Color.Black;
            this.label1.ForeColor = color;
            this.valueLabel.ForeColor = color;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                // Unhooked so the host's event no longer calls into this control after disposal.
                this.sharpControl.PropertyChanged -= this.SharpControl_PropertyChanged;
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.TrackBar1 = new TrackBar();
            this.label1 = new Label();
            this.valueLabel = new Label();
            this.toolTip1 = new ToolTip(this.components);
            ((ISupportInitialize)this.TrackBar1).BeginInit();
            this.SuspendLayout();
            this.TrackBar1.AutoSize = false;
            this.TrackBar1.Location = new Point(81, 2);
            this.TrackBar1.Minimum = MinimumBandwidth;
            this.TrackBar1.Maximum = MaximumBandwidth;
            this.TrackBar1.SmallChange = 100;
            this.TrackBar1.LargeChange = 1000;
            this.TrackBar1.TickFrequency = 25000;
            this.TrackBar1.TickStyle = TickStyle.Both;
            this.TrackBar1.Name = "TrackBar1";
            this.TrackBar1.Size = new Size(330, 41);
            this.TrackBar1.TabIndex = 0;
            this.TrackBar1.Scroll += new EventHandler(this.TrackBar1_Scroll);
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.label1.Location = new Point(12, 14);
            this.label1.Name = "label1";
            this.label1.Text = "Bandwidth";
            this.valueLabel.AutoSize = true;
            this.valueLabel.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.valueLabel.Location = new Point(420, 14);
            this.valueLabel.Name = "valueLabel";
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.valueLabel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.TrackBar1);
            this.Name = "BandwidthControl";
            this.Size = new Size(606, 52);
            ((ISupportInitialize)this.TrackBar1).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
