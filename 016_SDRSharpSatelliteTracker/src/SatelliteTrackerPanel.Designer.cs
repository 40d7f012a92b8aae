using System.Windows.Forms;
using SDRSharp.Common;

namespace SDRSharp.SatelliteTracker
{
    partial class SatelliteTrackerPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.trackerAppCombo = new System.Windows.Forms.ComboBox();
            this.lblTrackingSoftware = new System.Windows.Forms.Label();
            this.connectBtn = new System.Windows.Forms.Button();
            this.lblSatelliteName = new System.Windows.Forms.Label();
            this.lblAzimuth = new System.Windows.Forms.Label();
            this.lblElevation = new System.Windows.Forms.Label();
            this.lblDopplerCorrected = new System.Windows.Forms.Label();
            this.lblDownlinkMode = new System.Windows.Forms.Label();
            this.grpDownlink = new System.Windows.Forms.GroupBox();
            this.modeTxt = new System.Windows.Forms.Label();
            this.correctedFrequencyTxt = new System.Windows.Forms.Label();
            this.grpSatellite = new System.Windows.Forms.GroupBox();
            this.elevationTxt = new System.Windows.Forms.Label();
            this.azimuthTxt = new System.Windows.Forms.Label();
            this.nameTxt = new System.Windows.Forms.Label();
            this.updateTimer = new System.Windows.Forms.Timer(this.components);
            this.satelliteTrackerEnabled = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lblRaw = new System.Windows.Forms.Label();
            this.rawResponseTxt = new System.Windows.Forms.TextBox();
            this.grpDownlink.SuspendLayout();
            this.grpSatellite.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // trackerAppCombo
            // 
            this.trackerAppCombo.FormattingEnabled = true;
            this.trackerAppCombo.Items.AddRange(new object[] {
            "Select One",
            "Orbitron"});
            this.trackerAppCombo.Location = new System.Drawing.Point(103, 51);
            this.trackerAppCombo.Name = "trackerAppCombo";
            this.trackerAppCombo.Size = new System.Drawing.Size(88, 21);
            this.trackerAppCombo.TabIndex = 0;
            this.trackerAppCombo.SelectedIndexChanged += new System.EventHandler(this.trackerAppCombo_SelectedIndexChanged);
            // 
            // lblTrackingSoftware
            // 
            this.lblTrackingSoftware.AutoSize = true;
            this.lblTrackingSoftware.Location = new System.Drawing.Point(3, 54);
            this.lblTrackingSoftware.Name = "lblTrackingSoftware";
            this.lblTrackingSoftware.Size = new System.Drawing.Size(94, 13);
            this.lblTrackingSoftware.TabIndex = 1;
            this.lblTrackingSoftware.Text = "Tracking Software";
            // 
            // connectBtn
            // 
            this.connectBtn.Enabled = false;
            this.connectBtn.Location = new System.Drawing.Point(3, 80);
            this.connectBtn.Name = "connectBtn";
            this.connectBtn.Size = new System.Drawing.Size(75, 23);
            this.connectBtn.TabIndex = 2;
            this.connectBtn.Text = "Connect";
            this.connectBtn.UseVisualStyleBackColor = true;
            this.connectBtn.Click += new System.EventHandler(this.connectBtn_Click);
            // 
            // lblSatelliteName
            // 
            this.lblSatelliteName.AutoSize = true;
            this.lblSatelliteName.Location = new System.Drawing.Point(10, 26);
            this.lblSatelliteName.Name = "lblSatelliteName";
            this.lblSatelliteName.Size = new System.Drawing.Size(35, 13);
            this.lblSatelliteName.TabIndex = 3;
            this.lblSatelliteName.Text = "Name";
            // 
            // lblAzimuth
            // 
            this.lblAzimuth.AutoSize = true;
            this.lblAzimuth.Location = new System.Drawing.Point(6, 47);
            this.lblAzimuth.Name = "lblAzimuth";
            this.lblAzimuth.Size = new System.Drawing.Size(44, 13);
            this.lblAzimuth.TabIndex = 4;
            this.lblAzimuth.Text = "Azimuth";
            // 
            // lblElevation
            // 
            this.lblElevation.AutoSize = true;
            this.lblElevation.Location = new System.Drawing.Point(104, 47);
            this.lblElevation.Name = "lblElevation";
            this.lblElevation.Size = new System.Drawing.Size(51, 13);
            this.lblElevation.TabIndex = 5;
            this.lblElevation.Text = "Elevation";
            // 
            // lblDopplerCorrected
            // 
            this.lblDopplerCorrected.AutoSize = true;
            this.lblDopplerCorrected.Location = new System.Drawing.Point(6, 26);
            this.lblDopplerCorrected.Name = "lblDopplerCorrected";
            this.lblDopplerCorrected.Size = new System.Drawing.Size(57, 13);
            this.lblDopplerCorrected.TabIndex = 7;
            this.lblDopplerCorrected.Text = "Frequency";
            // 
            // lblDownlinkMode
            // 
            this.lblDownlinkMode.AutoSize = true;
            this.lblDownlinkMode.Location = new System.Drawing.Point(6, 54);
            this.lblDownlinkMode.Name = "lblDownlinkMode";
            this.lblDownlinkMode.Size = new System.Drawing.Size(34, 13);
            this.lblDownlinkMode.TabIndex = 8;
            this.lblDownlinkMode.Text = "Mode";
            // 
            // grpDownlink
            // 
            this.grpDownlink.Controls.Add(this.modeTxt);
            this.grpDownlink.Controls.Add(this.correctedFrequencyTxt);
            this.grpDownlink.Controls.Add(this.lblDownlinkMode);
            this.grpDownlink.Controls.Add(this.lblDopplerCorrected);
            this.grpDownlink.Location = new System.Drawing.Point(3, 179);
            this.grpDownlink.Name = "grpDownlink";
            this.grpDownlink.Size = new System.Drawing.Size(200, 85);
            this.grpDownlink.TabIndex = 9;
            this.grpDownlink.TabStop = false;
            this.grpDownlink.Text = "Downlink";
            // 
            // modeTxt
            // 
            this.modeTxt.AutoSize = true;
            this.modeTxt.Location = new System.Drawing.Point(69, 54);
            this.modeTxt.Name = "modeTxt";
            this.modeTxt.Size = new System.Drawing.Size(0, 13);
            this.modeTxt.TabIndex = 11;
            // 
            // correctedFrequencyTxt
            // 
            this.correctedFrequencyTxt.AutoSize = true;
            this.correctedFrequencyTxt.Location = new System.Drawing.Point(69, 26);
            this.correctedFrequencyTxt.Name = "correctedFrequencyTxt";
            this.correctedFrequencyTxt.Size = new System.Drawing.Size(0, 13);
            this.correctedFrequencyTxt.TabIndex = 10;
            // 
            // grpSatellite
            // 
            this.grpSatellite.Controls.Add(this.elevationTxt);
            this.grpSatellite.Controls.Add(this.azimuthTxt);
            this.grpSatellite.Controls.Add(this.nameTxt);
            this.grpSatellite.Controls.Add(this.lblAzimuth);
            this.grpSatellite.Controls.Add(this.lblElevation);
            this.grpSatellite.Controls.Add(this.lblSatelliteName);
            this.grpSatellite.Location = new System.Drawing.Point(3, 109);
            this.grpSatellite.Name = "grpSatellite";
            this.grpSatellite.Size = new System.Drawing.Size(200, 69);
            this.grpSatellite.TabIndex = 10;
            this.grpSatellite.TabStop = false;
            this.grpSatellite.Text = "Satellite";
            // 
            // elevationTxt
            // 
            this.elevationTxt.AutoSize = true;
            this.elevationTxt.Location = new System.Drawing.Point(156, 47);
            this.elevationTxt.Name = "elevationTxt";
            this.elevationTxt.Size = new System.Drawing.Size(0, 13);
            this.elevationTxt.TabIndex = 8;
            // 
            // azimuthTxt
            // 
            this.azimuthTxt.AutoSize = true;
            this.azimuthTxt.Location = new System.Drawing.Point(55, 47);
            this.azimuthTxt.Name = "azimuthTxt";
            this.azimuthTxt.Size = new System.Drawing.Size(0, 13);
            this.azimuthTxt.TabIndex = 7;
            // 
            // nameTxt
            // 
            this.nameTxt.AutoSize = true;
            this.nameTxt.Location = new System.Drawing.Point(52, 25);
            this.nameTxt.Name = "nameTxt";
            this.nameTxt.Size = new System.Drawing.Size(0, 13);
            this.nameTxt.TabIndex = 6;
            // 
            // updateTimer
            // 
            this.updateTimer.Tick += new System.EventHandler(this.updateTimer_Tick);
            // 
            // satelliteTrackerEnabled
            // 
            this.satelliteTrackerEnabled.AutoSize = true;
            this.satelliteTrackerEnabled.Location = new System.Drawing.Point(7, 25);
            this.satelliteTrackerEnabled.Name = "satelliteTrackerEnabled";
            this.satelliteTrackerEnabled.Size = new System.Drawing.Size(59, 17);
            this.satelliteTrackerEnabled.TabIndex = 11;
            this.satelliteTrackerEnabled.Text = "Enable";
            this.satelliteTrackerEnabled.UseVisualStyleBackColor = true;
            this.satelliteTrackerEnabled.CheckedChanged += new System.EventHandler(this.satelliteTrackerEnabled_CheckedChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.rawResponseTxt);
            this.panel1.Controls.Add(this.lblRaw);
            this.panel1.Controls.Add(this.satelliteTrackerEnabled);
            this.panel1.Controls.Add(this.trackerAppCombo);
            this.panel1.Controls.Add(this.grpDownlink);
            this.panel1.Controls.Add(this.lblTrackingSoftware);
            this.panel1.Controls.Add(this.grpSatellite);
            this.panel1.Controls.Add(this.connectBtn);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(229, 353);
            this.panel1.TabIndex = 12;
            // 
            // lblRaw
            // 
            this.lblRaw.AutoSize = true;
            this.lblRaw.Location = new System.Drawing.Point(7, 268);
            this.lblRaw.Name = "lblRaw";
            this.lblRaw.Size = new System.Drawing.Size(80, 13);
            this.lblRaw.TabIndex = 12;
            this.lblRaw.Text = "Raw Response";
            // 
            // rawResponseTxt
            // 
            this.rawResponseTxt.BackColor = System.Drawing.SystemColors.Control;
            this.rawResponseTxt.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rawResponseTxt.Enabled = false;
            this.rawResponseTxt.Location = new System.Drawing.Point(3, 284);
            this.rawResponseTxt.Multiline = true;
            this.rawResponseTxt.Name = "rawResponseTxt";
            this.rawResponseTxt.Size = new System.Drawing.Size(200, 66);
            this.rawResponseTxt.TabIndex = 13;
            // 
            // SatelliteTrackerPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "SatelliteTrackerPanel";
            this.Size = new System.Drawing.Size(229, 356);
            this.grpDownlink.ResumeLayout(false);
            this.grpDownlink.PerformLayout();
            this.grpSatellite.ResumeLayout(false);
            this.grpSatellite.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private ComboBox trackerAppCombo;
        private Label lblTrackingSoftware;
        private Button connectBtn;
        private Label lblSatelliteName;
        private Label lblAzimuth;
        private Label lblElevation;
        private Label lblDopplerCorrected;
        private Label lblDownlinkMode;
        private GroupBox grpDownlink;
        private GroupBox grpSatellite;
        private Timer updateTimer;
        private CheckBox satelliteTrackerEnabled;
        private Panel panel1;
        private Label nameTxt;
        private Label elevationTxt;
        private Label azimuthTxt;
        private Label modeTxt;
        private Label correctedFrequencyTxt;
        private Label lblRaw;
        private TextBox rawResponseTxt;
        private ISharpControl _controlInterface;
        private ITracker _tracker;
    }
}
