/*
 * Displays this process's processor load and working set, refreshed by a one-second WinForms
 * timer. Each reading compares processor time and wall-clock time with the previous reading kept
 * in two fields, so the load is an average over the interval between readings.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace SDRSharp.AccessibilityPlugin
{
    /// <summary>
    /// The program's own processor load (share of all cores since the last reading) and memory in
    /// use, read once a second.
    /// </summary>
    public class ResourceMonitor : UserControl
    {
        private IContainer components;
        internal Label CpuLabel;
        internal Label MemoryLabel;
        private Timer refreshTimer;
        private TimeSpan lastProcessorTime;
        private DateTime lastReading;

        /// <summary>
        /// The baseline is taken just before the first ReadResources, so the first display covers
        /// only the moments since then and may show 0 %.
        /// </summary>
        public ResourceMonitor()
        {
            this.InitializeComponent();
            using (Process process = Process.GetCurrentProcess())
            {
                this.lastProcessorTime = process.TotalProcessorTime;
            }
            this.lastReading = DateTime.UtcNow;
            this.ReadResources();
            this.refreshTimer.Start();
            this.BackColorChanged += this.ResourceMonitor_BackColorChanged;
        }

        private void ReadResources()
        {
            using (Process process = Process.GetCurrentProcess())
            {
                DateTime now = DateTime.UtcNow;
                TimeSpan processorTime = process.TotalProcessorTime;
                // Wall time is scaled by the core count, so full use of every core reads 100 %.
                // For example, 600 ms of processor time over 1000 ms on 4 cores gives 600 / 4000 =
                // 15 %.
                double elapsed = (now - this.lastReading).TotalMilliseconds * Environment.ProcessorCount;
                // A zero or negative interval, as when the clock has not advanced or was set back,
                // gives 0 instead of dividing by it.
                double load = elapsed > 0 ? (processorTime - this.lastProcessorTime).TotalMilliseconds / elapsed * 100.0 : 0;
                this.lastProcessorTime = processorTime;
                this.lastReading = now;
                // The load is clamped to 0..100 before it is formatted as a whole number.
                this.CpuLabel.Text = "CPU: " + Math.Max(0, Math.Min(100, load)).ToString("0") + " %";
                // Integer division truncates, so 157,286,399 bytes shows as 149 MB.
                this.MemoryLabel.Text = "Memory: " + (process.WorkingSet64 / (1024 * 1024)).ToString() + " MB";
            }
        }

        private void RefreshTimer_Tick(object sender, EventArgs e)
        {
            this.ReadResources();
        }

        private void ResourceMonitor_BackColorChanged(object sender, EventArgs e)
        {
            Color color = (this.BackColor.R <= 100 && this.BackColor.G <= 100 && this.BackColor.B <= 100) ? Color.White : Color.Black;
            this.CpuLabel.ForeColor = color;
            this.MemoryLabel.ForeColor = color;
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
            this.CpuLabel = new Label();
            this.MemoryLabel = new Label();
            this.refreshTimer = new Timer(this.components);
            this.SuspendLayout();
            this.CpuLabel.AutoSize = true;
            this.CpuLabel.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.CpuLabel.Location = new Point(12, 14);
            this.CpuLabel.Name = "CpuLabel";
            this.MemoryLabel.AutoSize = true;
            this.MemoryLabel.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.MemoryLabel.Location = new Point(140, 14);
            this.MemoryLabel.Name = "MemoryLabel";
            this.refreshTimer.Interval = 1000;
            this.refreshTimer.Tick += new EventHandler(this.RefreshTimer_Tick);
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.MemoryLabel);
            this.Controls.Add(this.CpuLabel);
            this.Name = "ResourceMonitor";
            this.Size = new Size(606, 52);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
