/*
 * A WinForms timer started in the constructor drives RefreshTimer_Tick every 100 ms. The tick
 * writes the value to the Guage and its tooltip only when it differs from what the Guage already
 * holds.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SDRSharp.Common;

namespace SDRSharp.AccessibilityPlugin
{
    /// <summary>
    /// The host's signal-to-noise ratio (VisualSNR) on the needle meter, read ten times a second
    /// while the radio plays; a stopped radio shows 0.
    /// </summary>
    public class SNRMeter : UserControl
    {
        private readonly ISharpControl sharpControl;
        private IContainer components;
        internal Guage Meter;
        private Timer refreshTimer;
        private ToolTip toolTip1;

        public SNRMeter(ISharpControl control)
        {
            this.InitializeComponent();
            this.sharpControl = control;
            this.refreshTimer.Start();
        }

        /// <summary>
        /// Repaints the meter at once, as after its window moved.
        /// </summary>
        public void RefreshMeter()
        {
            this.Meter.RefreshMeter();
        }

        private void RefreshTimer_Tick(object sender, EventArgs e)
        {
            double snr = this.sharpControl.IsPlaying ? this.sharpControl.VisualSNR : 0;
            // Skipping unchanged values keeps the tooltip from being reset on every tick.
            if (snr != this.Meter.Value)
            {
                this.Meter.Value = snr;
                // The cast truncates toward zero, so 12.9 shows 12 and -3.7 shows -3.
                this.toolTip1.SetToolTip(this.Meter, "SNR: " + ((int)snr).ToString() + " dB (double-click to change colour)");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                // The timer is owned by components, so it is stopped before they are disposed.
                this.refreshTimer.Stop();
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.Meter = new Guage();
            this.refreshTimer = new Timer(this.components);
            this.toolTip1 = new ToolTip(this.components);
            this.SuspendLayout();
            this.Meter.Location = new Point(10, 2);
            this.Meter.Name = "Meter";
            this.Meter.Size = new Size(222, 44);
            this.toolTip1.SetToolTip(this.Meter, "SNR (double-click to change colour)");
            this.refreshTimer.Interval = 100;
            this.refreshTimer.Tick += new EventHandler(this.RefreshTimer_Tick);
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.Meter);
            this.Name = "SNRMeter";
            this.Size = new Size(606, 48);
            this.ResumeLayout(false);
        }
    }
}
