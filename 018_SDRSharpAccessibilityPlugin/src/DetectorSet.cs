using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SDRSharp.Common;
using SDRSharp.Radio;

namespace SDRSharp.AccessibilityPlugin
{
    /// <summary>
    /// Row of detector buttons. Each click sets the host's detector through ISharpControl and
    /// announces it on the on-screen display, as the detector keys do.
    /// </summary>
    public class DetectorSet : UserControl
    {
        private ISharpControl sharpControl;
        private OSDEngine osdControl;
        private IContainer components;
        internal Button AMButton;
        internal Button NFMButton;
        internal Button WFMButton;
        internal Button DSBButton;
        internal Button USBButton;
        internal Button LSBButton;
        internal Button CWButton;
        internal Button RAWButton;
        private ToolTip toolTip1;

        public DetectorSet(ISharpControl control, OSDEngine osd)
        {
            this.sharpControl = control;
            this.osdControl = osd;
            this.InitializeComponent();
        }

        private void SetDetector(DetectorType detector)
        {
            try
            {
                this.sharpControl.DetectorType = detector;
                // Reached only if the setter did not throw. The text comes from the enum name,
                // e.g. "NFM Detector".
                this.osdControl.WriteText(detector.ToString() + " Detector");
            }
            catch (Exception)
            {
                // Do nothing, Avoid Crash
            }
        }

        private void AMButton_Click(object sender, EventArgs e)
        {
            SetDetector(DetectorType.AM);
        }

        private void NFMButton_Click(object sender, EventArgs e)
        {
            SetDetector(DetectorType.NFM);
        }

        private void WFMButton_Click(object sender, EventArgs e)
        {
            SetDetector(DetectorType.WFM);
        }

        private void DSBButton_Click(object sender, EventArgs e)
        {
            SetDetector(DetectorType.DSB);
        }

        private void USBButton_Click(object sender, EventArgs e)
        {
            SetDetector(DetectorType.USB);
        }

        private void LSBButton_Click(object sender, EventArgs e)
        {
            SetDetector(DetectorType.LSB);
        }

        private void CWButton_Click(object sender, EventArgs e)
        {
            SetDetector(DetectorType.CW);
        }

        private void RAWButton_Click(object sender, EventArgs e)
        {
            SetDetector(DetectorType.RAW);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                // This control subscribes to no host event, so, unlike the bandwidth controls,
                // there is nothing to unhook.
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// toolTip1 must exist before the first call. Each button adds itself to Controls. Buttons
        /// are 42 px wide and the x positions step by 43, leaving a 1 px gap: AM at 8, NFM at 51.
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
            button.UseVisualStyleBackColor = true;
            button.Click += click;
            this.Controls.Add(button);
            return button;
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.toolTip1 = new ToolTip(this.components);
            this.SuspendLayout();
            this.AMButton = NewButton("AMButton", "AM", "Select AM Detector", 8, this.AMButton_Click);
            this.NFMButton = NewButton("NFMButton", "NFM", "Select NFM Detector", 51, this.NFMButton_Click);
            this.WFMButton = NewButton("WFMButton", "WFM", "Select WFM Detector", 94, this.WFMButton_Click);
            this.DSBButton = NewButton("DSBButton", "DSB", "Select DSB Detector", 137, this.DSBButton_Click);
            this.USBButton = NewButton("USBButton", "USB", "Select USB Detector", 180, this.USBButton_Click);
            this.LSBButton = NewButton("LSBButton", "LSB", "Select LSB Detector", 223, this.LSBButton_Click);
            this.CWButton = NewButton("CWButton", "CW", "Select CW Detector", 266, this.CWButton_Click);
            this.RAWButton = NewButton("RAWButton", "RAW", "Select RAW Detector", 309, this.RAWButton_Click);
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "DetectorSet";
            this.Size = new Size(615, 52);
            this.ResumeLayout(false);
        }
    }
}
